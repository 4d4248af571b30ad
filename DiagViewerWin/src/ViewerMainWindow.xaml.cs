/*
 * Builds the main window: the menu comes from MenuService, the page list from PageService's
 * observable collection, and the view model chooses which page is shown. When active, the view
 * model tracks the selected page and hooks the File\Open menu so an opened report's file name goes
 * into the title. It also opens a file at start, taking the path from the sd-open command-line
 * argument when one is given.
 */
using Diag.Ui;
using Diag.Ui.Pages;
using Diag.Ui.Services.Menu;
using DynamicData;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;

namespace Diag.Viewer.Win
{
    public partial class ViewerMainWindow : ReactiveWindow<ViewerMainWindowVm>
    {
        /// <summary>
        /// Title without any file name; FileOpenedEvent prefixes it with the opened file's name.
        /// </summary>
        public string BaseAppTitle { get; }

        public ViewerMainWindow()
        {
            InitializeComponent();

            BaseAppTitle = Properties.Current.AppTitle;
            Title = BaseAppTitle;
            menu.ItemsSource = MenuService.Current.Items;
            // Bind keeps pageList, a read-only observable list, in step with the service's source
            // list.
            PageService.Current.Pages.Connect().Bind(out var pageList).Subscribe();
            pages.ItemsSource = pageList;
            // Created after the lists are bound and before WhenActivated, so activation binds to
            // this view model.
            ViewModel = new ViewerMainWindowVm(this);
            this.WhenActivated(disposables =>
            {
                // Page is [Reactive], so every change to it replaces the view model of the page
                // host.
                this.OneWayBind(ViewModel, vm => vm.Page, v => v.page.ViewModel)
                    .DisposeWith(disposables);
            });
        }
    }

    public class ViewerMainWindowVm : ViewModel
    {
        /// <summary>
        /// Held so the view model can set the window's title when a file opens.
        /// </summary>
        private ViewerMainWindow _viewerMainWindow;
        public ViewerMainWindowVm(ViewerMainWindow viewerMainWindow)
        {
            _viewerMainWindow = viewerMainWindow;
        }

        [Reactive]
        public PageViewModel? Page { get; set; }

        protected override void OnActivated(CompositeDisposable disposables)
        {
            // AutoRefresh re-evaluates items when their properties change, so toggling IsSelected
            // reaches the filter. The handler then takes the first selected page from the full
            // list rather than from the change set, and gets null when none is selected.
            PageService.Current.Pages
                .Connect()
                .ObserveOn(RxApp.MainThreadScheduler)
                .AutoRefresh()
                .Filter(p => p.IsSelected)
                .Subscribe(x =>
                {
                    Page = PageService.Current.Pages.Items.FirstOrDefault(p => p.IsSelected);
                });

            // Without an OpenReportMenu at File\Open, nothing is hooked and no file is opened at
            // start.
            var openMenu = MenuService.Current.Find("File\\Open") as OpenReportMenu;
            if (openMenu == null)
            {
                return;
            }

            openMenu.FileOpenedEvent += FileOpenedEvent;
            var openCmd = Properties.Current.CmdLine.FindCommand<CmdLineCommands.CmdLineStrArg>("sd-open");
            // If sd-open is known but absent, the parameterless OpenFile is used. If FindCommand
            // returns null, the comparison is also false, so OpenFile gets null. When the argument
            // is present, its value is the path.
            if (openCmd?.IsPresent == false)
            {
                openMenu.OpenFile();
                return;
            }

            openMenu.OpenFile(openCmd?.CmdLineValue);
        }

        private void FileOpenedEvent(UserData userData)
        {
            // A Source ending in case.sd with base title T gives the title "case.sd -- T".
            var t = Path.GetFileName(userData.Source);
            _viewerMainWindow.Title = $"{t} -- {_viewerMainWindow.BaseAppTitle}";
        }
    }
}
