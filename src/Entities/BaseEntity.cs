/*
 * Abstract base for editable entities: a numeric code, a name, read-only remarks, field access by
 * name, a change flag hidden from property grids, and an overridable validation hook.
 */
using System.ComponentModel;

namespace MKinderLink.Entities
{
    public abstract class BaseEntity
    {
        public abstract int Codigo { get; set; }

        public abstract string Nombre { get; set; }

        public abstract string Observaciones { get; }

        [Browsable(false)]
        public virtual bool Modified { get; set; }


        public abstract void SetField(string name, string val);
        public abstract string GetField(string name);

        /// <summary>
        /// Todo bien, todo OK
        /// </summary>
        public virtual string Validate()
        {
            // Returning null means the entity passed validation.
            return null;
        }
    }
}
