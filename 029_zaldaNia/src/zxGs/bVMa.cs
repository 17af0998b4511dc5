/*
 * Thin static helpers over WPF DependencyProperty registration: dVMf registers a read-only
 * property and returns its key, SVMd is an extension that gets the public property from such a
 * key, and JVML registers a normal property with a validation callback.
 */
using System;
using System.Windows;

namespace zxGs
{
    internal static class   bVMa
    {
        public static DependencyPropertyKey dVMf(string name, Type propertyType, Type ownerType, PropertyMetadata metadata)
        {
            return DependencyProperty.RegisterReadOnly(name, propertyType, ownerType, metadata);
        }

        public static DependencyProperty SVMd(this DependencyPropertyKey key)
        {
            return key.DependencyProperty;
        }

        public static DependencyProperty JVML(string name, Type propertyType, Type ownerType, PropertyMetadata metadata, ValidateValueCallback validateValueCallback)
        {
            return DependencyProperty.Register(name, propertyType, ownerType, metadata, validateValueCallback);
        }
    }

}
