using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Zenvilix.Libs.Controllers
{
    /// <summary>
    /// The app's paged list. It shows what DataItemsSource held when it was set or when ReloadData
    /// was last called; a selected row raises RowSelectedEvent with its item, and the last row
    /// coming into view raises LoadMoreEvent so the page can fetch the next page of rows.
    /// </summary>
    public class RListViewX : RListView
    {
        public delegate void RowSelectedEventHandler(object sender, object item);

        public event RowSelectedEventHandler RowSelectedEvent;
        public event Action LoadMoreEvent;

        /// <summary>Gives the row kind of an item (rows of one kind share a height).</summary>
        public Func<object, object> RowHeightID { get; set; }

        /// <summary>Bindable, as the pages' XAML binds it (DataItemsSource="{Binding ...}").</summary>
        public static readonly BindableProperty DataItemsSourceProperty = BindableProperty.Create(nameof(DataItemsSource),
            typeof(ObservableCollection<object>), typeof(RListViewX), null, propertyChanged: (b, o, n) => ((RListViewX)b).ReloadData());

        public ObservableCollection<object> DataItemsSource
        {
            get { return (ObservableCollection<object>)GetValue(DataItemsSourceProperty); }
            set
            {
                // setting the same collection again shows its rows now, as a new one does
                if (ReferenceEquals(value, DataItemsSource))
                    ReloadData();
                else
                    SetValue(DataItemsSourceProperty, value);
            }
        }

        public RListViewX()
        {
            ItemSelected += (s, e) =>
            {
                if (e.SelectedItem != null)
                    RowSelectedEvent?.Invoke(this, e.SelectedItem);
            };
            ItemAppearing += (s, e) =>
            {
                var items = ItemsSource as System.Collections.IList;
                if (items != null && items.Count > 0 && Equals(items[items.Count - 1], e.Item))
                    LoadMoreEvent?.Invoke();
            };
        }

        /// <summary>Shows the rows DataItemsSource holds now.</summary>
        public void ReloadData()
        {
            ItemsSource = DataItemsSource?.ToList();
        }
    }
}
