/*
 * Declares two attributes that name a property. NotifiesOn goes on properties and may be applied
 * several times; PropertyChangedHandler goes on methods. Both reject a null name.
 */
using System;

namespace Ixrarel.Windows.Common.UI.Helpers
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class NotifiesOnAttribute : Attribute
    {
        public NotifiesOnAttribute(string propertyName)
        {
            if (propertyName == null) throw new ArgumentNullException("propertyName");
            this.Name = propertyName;
        }
        public string Name { get; private set; }

        /// <summary>
        /// Returning the instance as TypeId keeps several NotifiesOn attributes on one property
        /// distinct. The default TypeId is the attribute type, which collections such as
        /// TypeDescriptor's use to collapse duplicates into one.
        /// </summary>
        public override object TypeId => this;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class PropertyChangedHandlerAttribute : Attribute
    {
        public PropertyChangedHandlerAttribute(string propertyName)
        {
            if (propertyName == null) throw new ArgumentNullException("propertyName");
            this.Name = propertyName;
        }
        public string Name { get; private set; }
    }
}
