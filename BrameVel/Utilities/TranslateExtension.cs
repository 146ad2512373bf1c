/*
 * Markup extension that turns Text into a one-way binding on the indexer of
 * LocalizationResourceManager.Instance, so the key shows the indexer's value and follows any
 * change notifications that source raises.
 */
using BrameVel.ResourceLang;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrameVel.Utilities
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension<BindingBase>
    {

        public string Text { get; set; }

        public BindingBase ProvideValue(System.IServiceProvider serviceProvider)
        {
            var binding = new Binding()
            {
                Mode = BindingMode.OneWay,                
                Path = $"[{Text}]",
                Source = LocalizationResourceManager.Instance
            };
           
            return binding;
        }

        /// <summary>
        /// Forwards to the typed ProvideValue so XAML can use either interface.
        /// </summary>
        object IMarkupExtension.ProvideValue(System.IServiceProvider serviceProvider)
        {
            return (this.ProvideValue(serviceProvider));
        }
    }
}
