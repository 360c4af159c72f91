// Stand-in for Syncfusion.Expander.XForms (not served; a paid licence): the accordion is a layout
// whose children are its items, so BindableLayout makes them from its ItemsSource and ItemTemplate;
// an item's header and content are its children and take its binding context. Nothing is drawn.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.XForms.Accordion
{
    public enum ExpandMode { Single, Multiple, SingleOrNone, MultipleOrNone }

    public class SfAccordion : StackLayout
    {
        public SfAccordion()
        {
            Items.CollectionChanged += (s, e) =>
            {
                foreach (AccordionItem item in e.NewItems ?? new AccordionItem[0]) Children.Add(item);
                foreach (AccordionItem item in e.OldItems ?? new AccordionItem[0]) Children.Remove(item);
            };
        }

        public ObservableCollection<AccordionItem> Items { get; } = new ObservableCollection<AccordionItem>();

        public ExpandMode ExpandMode { get; set; }
    }

    public class AccordionItem : StackLayout
    {
        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(AccordionItem), false);
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(View), typeof(AccordionItem), null, propertyChanged: Replace);
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(AccordionItem), null, propertyChanged: Replace);

        public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }
        public View Header { get => (View)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }

        static void Replace(BindableObject bindable, object oldValue, object newValue)
        {
            var children = ((AccordionItem)bindable).Children;
            if (oldValue != null) children.Remove((View)oldValue);
            if (newValue != null) children.Add((View)newValue);
        }
    }
}
