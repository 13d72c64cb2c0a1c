/*
 * Turns one comma-separated text record into a BaseEntity and turns an entity back into such a
 * record. The constructor parses a structure string of "name type" pairs into an ordered field
 * list, which, with the FileID, is the only state Get and Set share. Get picks the entity class
 * from the FileID, then scans the record character by character, splitting on unquoted commas and
 * handling quotes and backslash escapes. It assigns each value to the next field through SetField.
 * Set reads the fields in the same order through GetField and quotes any value that Get would
 * otherwise split.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FiscalProto;
using MKinderLink.Model;

namespace MKinderLink.Entities
{
    public class Serializer
    {
        FileID dbt;
        List<FieldData> fields;

        /// <summary>
        /// A record with fewer values than fields leaves the remaining fields unset, and an empty
        /// record returns a fresh entity with no field set. Example with fields Codigo and Nombre:
        /// 12,"a,b" sets Codigo to 12, then reads a,b inside the quotes and stores it as Nombre
        /// when the closing quote ends the record.
        /// </summary>
        public BaseEntity Get(string itemData)
        {
            BaseEntity item = null;

            switch (dbt)
            {
                case FileID.Plus:
                    item = new Plu();
                    break;
                case FileID.Clientes:
                    item = new Cliente();
                    break;
                case FileID.Cajeros:
                    item = new Cajero();
                    break;
                case FileID.MPagos:
                    item = new MPago();
                    break;
                case FileID.Rubros:
                    item = new Rubro();
                    break;
                default:
                    throw new NotSupportedException();
            }

            int i = 0;
            bool quoted = false;
            StringBuilder sb = new StringBuilder();
            for (int c = 0; c < itemData.Length; c++)
            {
                char ch = itemData[c];
                // U+FFFD is the replacement character a decoder emits for bytes it cannot map, so
                // any lost character becomes ñ here.
                if (ch == 65533) ch = 'ñ'; // Yo no endiendo por qué el programa no puede manejar correctamente los caracteres no ASCII

                bool last = (c + 1 >= itemData.Length);

                if (quoted)
                {
                    if (ch == '"')
                    {
                        quoted = false;
                        // A quote that closes the final value must store it here, because no later
                        // comma or last character will reach the unquoted branch.
                        if (last && i < fields.Count)
                        {
                            item.SetField(fields[i++].Name, sb.ToString());
                            sb.Clear();
                        }
                    }
                    else if (ch == '\\')
                    {
                        // Inside quotes a backslash makes the next character literal, so \" and \\
                        // yield " and \.
                        ch = itemData[++c];
                        sb.Append(ch);
                    }
                    else
                        sb.Append(ch);
                }
                else
                {
                    if (ch == '"')
                        quoted = true;
                    else if (last || ch == ',')
                    {
                        // Values beyond the declared fields stop parsing instead of being
                        // assigned.
                        if (i >= fields.Count)
                            break;

                        FieldData field = fields[i++];

                        // The final unquoted character has no comma after it, so it belongs to the
                        // value.
                        if (last)
                            sb.Append(ch);
                        item.SetField(field.Name, sb.ToString());
                        sb.Clear();
                    }
                    else
                        sb.Append(ch);
                }
            }

            return item;
        }

        public string Set(BaseEntity entity)
        {
            StringBuilder ret = new StringBuilder();

            foreach (FieldData field in fields)
            {
                string val = entity.GetField(field.Name);

                if (ret.Length > 0)
                    ret.Append(',');

                // Entre comillas, como los lee Get, si el valor tiene comas, comillas o barras
                if (val.IndexOfAny(new char[] { ',', '"', '\\' }) >= 0)
                    val = "\"" + val.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
                // Backslashes are doubled before quotes are escaped, so the added escapes are not
                // doubled again; a"b is written as "a\"b".
                ret.Append(val);
            }

            return ret.ToString();
        }

        /// <summary>
        /// Each comma-separated part needs a name and a type separated by a space, as in "Codigo
        /// C". A part without a space makes nfo[1] throw.
        /// </summary>
        public Serializer(FileID dbt, string structure)
        {
            this.dbt = dbt;

            fields = new List<FieldData>();

            foreach (string s in structure.Split(','))
            {
                string[] nfo = s.Split(' ');
                fields.Add(new FieldData() { Name = nfo[0], DBType = nfo[1] });
            }
        }
    }

    public class FieldData
    {
        public string Name;
        public string DBType;
    }
}
