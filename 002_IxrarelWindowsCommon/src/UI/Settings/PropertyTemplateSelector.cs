using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using Expression = System.Linq.Expressions.Expression;

namespace Ixrarel.Windows.Common.UI.Settings
{
    /// <summary>
    /// Is choosing template to use, based on property at <see cref="PropertyName"/> of an item.
    /// Used for different templates on the same columns (e.g.)
    /// </summary>
    public abstract class PropertyTemplateSelector : DataTemplateSelector
    {
        private Delegate getPropertyValue;

        /// <summary>
        /// Property name to select template by
        /// </summary>
        public string PropertyName { get; set; }
        
        /// <summary>
        /// Allowed type of items (used for type safety)
        /// </summary>
        public Type ItemType { get; set; }

        /// <summary>
        /// General selector method
        /// </summary>
        /// <param name="item">Item to select template for</param>
        /// <param name="container">Item container</param>
        /// <returns>Selected template</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Items of any other type fall through to the base selector.
            if (ItemType.IsInstanceOfType(item))
            {
                // The getter is compiled once, from ItemType, and cached. Every matching item,
                // whatever its derived type, goes through the same delegate, which accepts any
                // instance of ItemType.
                if (this.getPropertyValue == null)
                {
                    // PropertyOrField throws if PropertyName names no property or field on the
                    // type.
                    var itemParameter = Expression.Parameter(this.ItemType, "p");
                    var getPropertyValueExpression =
                        Expression.PropertyOrField(itemParameter, this.PropertyName);

                    var resultExpression = Expression.Lambda(getPropertyValueExpression, new[] { itemParameter });
                    this.getPropertyValue = resultExpression.Compile();
                }

                return this.SelectTemplateImpl(
                    item,
                    this.getPropertyValue.DynamicInvoke(item),
                    container);
            }

            return base.SelectTemplate(item, container);
        }

        /// <summary>
        /// Template selection method to implement
        /// </summary>
        /// <param name="item">Item to select template for</param>
        /// <param name="propertyValue">Selected property value</param>
        /// <param name="container">Item container</param>
        /// <returns>Selected template</returns>
        protected abstract DataTemplate SelectTemplateImpl(object item, object propertyValue, DependencyObject container);
    }

}
