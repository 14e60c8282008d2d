/*
 * Code-behind for the language selection window. It is built with the event hub service from App
 * and uses a new LanguageSelectorViewModel as its data context. Changes in a row's combo box go
 * straight into that row's entry. The "All" combo box calls SelectAllChanged and then resets
 * DataContext so the bindings re-read the changed entries. Grid cell selection is always cleared,
 * and clicks are reported to the event hub.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Lleap.EventHub.Handler.Services.LleapEventHubHandler;

using UnifiedTranslation.LanguageSelectionManager;

namespace LanguageSelector
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : ZalrevelUserControlsPublic.Base.Windows.LleapBaseWindow
    {
        public MainWindow(LleapEventHubHandlerService lleapEventHubHandlerService) : base(lleapEventHubHandlerService)
        {
            InitializeComponent();
            DataContext = new LanguageSelectorViewModel();
        }

        /// <summary>
        /// Each row's DataContext is its LanguageSelectionEntry. A change that only removes items
        /// leaves the selection unchanged.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                (((FrameworkElement)sender).DataContext as
                    LanguageSelectionEntry).SelectedLanguage = e.AddedItems[0] as LanguageItem;
            }
        }

        /// <summary>
        /// Static guard. Resetting DataContext rebinds the "All" combo box, which can raise this
        /// handler again; the nested call then returns at once.
        /// </summary>
        static bool loopStop = false;

        void ComboBoxAll_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (loopStop) return;

            loopStop = true;

            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                (DataContext as LanguageSelectorViewModel).SelectAllChanged();
                // Setting DataContext to null and back forces every binding to re-read, because
                // the view model raises no change notifications.
                var tempContent = DataContext;
                DataContext = null;
                DataContext = tempContent;
            }
            loopStop = false;
        }

        /// <summary>
        /// Clears cells as soon as they are selected, so no row stays highlighted.
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (sender as DataGrid).UnselectAllCells();
        }

        /// <summary>
        /// Sends the clicked control and this window's type to the event hub.
        /// </summary>
        private async void LocalClickEventHandler(object sender, RoutedEventArgs e) => await LleapEventHubHandlerService.Instance().SendClickUserInteractionEventAsync(sender, GetType()).ConfigureAwait(false);
    }
}
