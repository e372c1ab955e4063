// Stand-in for ClassTypeReference for Unity (serializable type references): ClassTypeReference and ClassExtends.
using System;

namespace TypeReferences
{
    [Serializable]
    public sealed class ClassTypeReference
    {
        public ClassTypeReference()
        {
        }

        public ClassTypeReference(Type type)
        {
            Type = type;
        }

        /// <summary>
        /// Any Type is taken here, while the library's setter throws ArgumentException for a type
        /// that is not a class.
        /// </summary>
        public Type Type { get; set; }

        public static implicit operator Type(ClassTypeReference reference)
        {
            return reference?.Type;
        }

        public static implicit operator ClassTypeReference(Type type)
        {
            return new ClassTypeReference(type);
        }
    }

    public enum ClassGrouping
    {
        None,
        ByNamespace,
        ByNamespaceFlat,
        ByAddComponentMenu,
    }

    public sealed class ClassExtendsAttribute : Attribute
    {
        public ClassExtendsAttribute(Type baseType)
        {
            BaseType = baseType;
        }

        public Type BaseType { get; }
        public ClassGrouping Grouping { get; set; } = ClassGrouping.ByNamespaceFlat;
    }
}
