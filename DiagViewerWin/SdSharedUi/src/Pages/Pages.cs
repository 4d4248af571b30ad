/*
 * View models for the open report's pages, and one shared DynamicData list that holds them. Each
 * page keeps the report it shows. The title constructor uses the title as its Id too, so two pages
 * of one type share an Id.
 */
using System;
using DynamicData;
using ReactiveUI.Fody.Helpers;

namespace Diag.Ui.Pages
{
    public enum SdFileType
    {
        Report,
        Fact,
    }

    /// <summary>
    /// One page of the open report; the main window shows the selected one.
    /// </summary>
    public abstract class PageViewModel : ViewModel
    {
        public string Id { get; protected set; }
        public string Title { get; protected set; }
        /// <summary>
        /// Fody's Reactive attribute makes this property raise change notifications.
        /// </summary>
        [Reactive] public bool IsSelected { get; set; }
        public UserData UserData { get; }
        /// <summary>
        /// Every page in this file leaves this as Report.
        /// </summary>
        public virtual SdFileType ForSdFileType => SdFileType.Report;

        /// <summary>
        /// Leaves Id and Title null; a subclass that uses it must set them.
        /// </summary>
        protected PageViewModel(UserData userData)
        {
            UserData = userData;
        }

        protected PageViewModel(UserData userData, string title) : this(userData)
        {
            Id = title;
            Title = title;
        }
    }

    public class PageService
    {
        public static PageService Current { get; } = new PageService();

        public SourceList<PageViewModel> Pages { get; } = new SourceList<PageViewModel>();
    }

    public class HomeReadOnlyPageVm : PageViewModel
    {
        public HomeReadOnlyPageVm(UserData userData) : base(userData, "Home") {}
    }

    public class FactsPageVm : PageViewModel
    {
        public FactsPageVm(UserData userData) : base(userData, "Facts") {}
    }

    public class InformationPageVm : PageViewModel
    {
        public InformationPageVm(UserData userData) : base(userData, "Information") {}
    }

    public class ViewerPageVm : PageViewModel
    {
        public ViewerPageVm(UserData userData) : base(userData, "Viewer") {}
    }

    public class DatabasePageVm : PageViewModel
    {
        public DatabasePageVm(UserData userData) : base(userData, "Database") {}
    }

    public class ArchivePageVm : PageViewModel
    {
        public ArchivePageVm(UserData userData) : base(userData, "Archive") {}
    }

    /// <summary>
    /// Hosts the log viewer's form that CreateForm makes.
    /// </summary>
    public class LogJointPageVm : PageViewModel
    {
        public Func<System.Windows.Forms.Form> CreateForm { get; }

        /// <summary>
        /// The form is not made here; LogJointPage calls the factory when a page control without
        /// content is activated.
        /// </summary>
        public LogJointPageVm(UserData userData, Func<System.Windows.Forms.Form> createForm) : base(userData, "LogJoint")
        {
            CreateForm = createForm;
        }
    }
}
