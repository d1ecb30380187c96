using LORVIVIO.Base.Configuration;
using LORVIVIO.Editor;
using LORVIVIO.ShortcutMenu.Tasks;

namespace ShortcutMenu.ViewModels
{
    /// <summary>
    /// View model wrapper around a <see cref="ShortcutMenuRoot"/> based task bar icon.
    /// </summary>
    public class TaskbarIconViewModel : NotifyPropertyChangedBase
    {
        private ShortcutMenuRoot _shortcutMenu;
        private readonly IBranch _branch;
        private string _trayIconTooltip;

        public TaskbarIconViewModel(IBranch branch)
        {
            _branch = branch;
            // Fixed at construction from the branch's project name; changing the branch afterwards
            // does not update the tooltip.
            _trayIconTooltip = string.Format("Studio Shortcuts - {0}", _branch.Project.Name);
        }

        public string TrayIconTooltip
        {
            get { return _trayIconTooltip; }
            set { SetProperty(ref _trayIconTooltip, value); }
        }
    } // ShortcutMenu.ViewModels.TaskbarIconViewModel {Class}
} // ShortcutMenu.ViewModels {Namespace}
