/*
 * Binder for BinaryFormatter that maps type names from one Ladybug assembly name onto types in the
 * Core.Utils.Types assembly. Type names from any other assembly are resolved as they are written
 * in the stream.
 */
using System;
using System.Runtime.Serialization;

namespace Core.Utils.ZenneVik
{
    internal sealed class OldToNewLadybugImageTypeConveter : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type typeToDeserialize = null;

            // For each assemblyName/typeName that you want to deserialize to
            if (assemblyName == "Core.Utils.Types.Ladybug, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null")
            {
                if (typeName.Contains("LadyBugUtils"))
                {

                    // A nested type name such as Core.Utils.Types.LadybugAPI.LadyBugUtils+Foo
                    // becomes Core.Utils.Types.Foo.
                    typeName = typeName.Replace("Core.Utils.Types.LadybugAPI.LadyBugUtils+", "Core.Utils.Types.");
                }
                else if (typeName.Contains("Core.Utils.Types.LadybugDataFormat"))
                {
                    typeName = typeName.Replace("Core.Utils.Types.LadybugDataFormat", "Core.Utils.Types.SerializableLadybugImage");
                }
                else
                {
                    typeName = typeName.Replace("Core.Utils.Types.LadybugAPI", "Core.Utils.Types");
                }

                // Type.GetType with this overload returns null when the rewritten name is not
                // found, and that null is passed on to the formatter.
                typeToDeserialize = Type.GetType(String.Format("{0}, {1}", typeName, "Core.Utils.Types"));
            }
            else
            {
                typeToDeserialize = Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));
            }

            return typeToDeserialize;
        }
    }
}
