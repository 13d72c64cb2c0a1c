/*
 * Four enums whose first member is set to zero, with later members counting up by one; three of
 * them end with an Invalido member.
 */
namespace MKinderLink.Entities
{
    public enum MPagoTipo
    {
        Efectivo = 0,
        T_Credito,
        T_Debito,
        Varios
    }

    public enum UnidadMedida
    {
        Unidad = 0,
        Kilogramo,
        Metro,
        Litro,
        Cm_Cubico,
        Invalido
    }

    public enum CliTipoDoc
    {
        Cuit = 0,
        Cuil,
        DNI,
        Invalido
    }

    public enum CliTipoResp
    {
        ConsFinal = 0,
        Inscripto,
        Monotributo,
        Exento,
        NoCategorizado,
        Invalido
    }


}
