/*
 * Backs the consumables maintenance page. It loads a ConsumablesMaintenanceParameter from the
 * parameter manager and lets the user add, delete and reset list items through a small add dialog
 * and confirmation boxes. The parameter is written only on save. A background loop started by the
 * constructor recomputes each item's elapsed time and publishes one alarm through the event
 * aggregator that names every overdue item. viewLoad and that loop both rewrite Passeddays, and
 * both run their pass over the list under the static lock obj.
 */
using ZalmeFen.ManagerService;
using Stylet;
using StyletIoC;
using System;
using System.Threading;
using System.Threading.Tasks;
using ZallavoControl.Controls;

namespace Zallavo.SemiFramework.SemiconductorGeneralFunction.ConsumablesMaintenance.ViewModel
{
    public class ConsumablesMaintenanceViewModel : Screen ,ZallavoFramework.Core.Interfaces.IPage
    {
        public string Name { get; set; } = "ConsumablesMaintenance";

        /// <summary>
        /// Holds the list being edited. viewLoad replaces it with a fresh GetParameter result, and
        /// BackMonitor reads it through the property on every pass, so the loop follows that
        /// replacement.
        /// </summary>
        private ConsumablesMaintenanceParameter _consumablesMaintenanceParameter;

        private IParamList _plist;

        /// <summary>
        /// Index of the bound selected row; -1 means nothing is selected, which Reset and Delete
        /// check before indexing the list.
        /// </summary>
        private int _consumablesManitenanceListSelectedIndex;

        /// <summary>
        /// RaiseValueAccept on this helper is called after viewLoad refreshes the values and after
        /// a confirmed save.
        /// </summary>
        private ZallavoControl.Tools.ParameterHelper _parameterHelper = new ZallavoControl.Tools.ParameterHelper();

        public ConsumablesMaintenanceViewModel(ZallavoFramework.Core.Interfaces.IParameterManager pmanger)
        {
            // The manager must also implement IParamList. Otherwise the as-cast gives null, the
            // GetParameter call on the next line throws, and construction fails.
            this._plist = pmanger as IParamList;
            this.ConsumablesMaintenanceParameter = this._plist.GetParameter<ConsumablesMaintenanceParameter>();
            // Starts BackMonitor on a task with no cancellation. Its loop never returns normally,
            // so it keeps running unless an exception ends it.
            Task.Factory.StartNew(BackMonitor);
        }

        public ConsumablesMaintenanceParameter ConsumablesMaintenanceParameter
        {
            get
            {
                return this._consumablesMaintenanceParameter;
            }
            set
            {
                this._consumablesMaintenanceParameter = value;
                this.OnPropertyChanged("ConsumablesMaintenanceParameter");
            }
        }

        public ZallavoControl.Tools.ParameterHelper ParameterHelper
        {
            get
            {
                return this._parameterHelper;
            }
            set
            {
                this._parameterHelper = value;
                this.OnPropertyChanged("ParameterHelper");
            }
        }

        /// <summary>
        /// Input of the add dialog. AddButtonClick and CancelButtonClick clear it, and
        /// OKButtonClick requires it to be non-blank after trimming.
        /// </summary>
        private string _itemName = "";

        public string ItemName
        {
            get
            {
                return _itemName;
            }
            set
            {
                if (_itemName != value)
                {
                    _itemName = value;
                    OnPropertyChanged("ItemName");
                }
            }
        }

        
        /// <summary>
        /// Copied into the new item's Recommend; the reminder loop never reads Recommend.
        /// </summary>
        private int _recommendDays = 30;
       
        public int RecommendDays
        {
            get
            {
                return _recommendDays;
            }
            set
            {
                if (_recommendDays != value)
                {
                    _recommendDays = value;
                    OnPropertyChanged("RecommendDays");
                }
            }
        }

        
        /// <summary>
        /// Copied into the new item's Setdays, which BackMonitor reads as days or as hours
        /// depending on IsCalculateByDays. 30 is the default that Add and Cancel restore.
        /// </summary>
        private int _settingdays = 30;
       
        public int Settingdays
        {
            get
            {
                return _settingdays;
            }
            set
            {
                if (_settingdays != value)
                {
                    _settingdays = value;
                    OnPropertyChanged("Settingdays");
                }
            }
        }

        
        /// <summary>
        /// True while the add dialog is open. Every handler here flips it together with
        /// IsEnableEdit: Add sets visible true and edit false, and a successful OK or a Cancel
        /// reverses both.
        /// </summary>
        private bool _isAddDialogVisible = false;
       
        public bool IsAddDialogVisible
        {
            get
            {
                return _isAddDialogVisible;
            }
            set
            {
                if (_isAddDialogVisible != value)
                {
                    _isAddDialogVisible = value;
                    OnPropertyChanged("IsAddDialogVisible");
                }
            }
        }

        
        private bool _isEnableEdit = true;
       
        public bool IsEnableEdit
        {
            get
            {
                return _isEnableEdit;
            }
            set
            {
                if (_isEnableEdit != value)
                {
                    _isEnableEdit = value;
                    OnPropertyChanged("IsEnableEdit");
                }
            }
        }

        
        /// <summary>
        /// IsCalculateByHours and IsCalculateByDays are independent flags that are copied to the
        /// new item. The elapsed-time code branches only on IsCalculateByDays, so any item with it
        /// false is measured in hours.
        /// </summary>
        private bool _isCalculateByHours = false;
       
        public bool IsCalculateByHours
        {
            get
            {
                return _isCalculateByHours;
            }
            set
            {
                if (_isCalculateByHours != value)
                {
                    _isCalculateByHours = value;
                    OnPropertyChanged("IsCalculateByHours");
                }
            }
        }

        
        private bool _isCalculateByDays = true;
       
        public bool IsCalculateByDays
        {
            get
            {
                return _isCalculateByDays;
            }
            set
            {
                if (_isCalculateByDays != value)
                {
                    _isCalculateByDays = value;
                    OnPropertyChanged("IsCalculateByDays");
                }
            }
        }
        
        /// <summary>
        /// Reloads the parameter and refreshes each item's Passeddays so the page shows current
        /// elapsed time, in days when IsCalculateByDays is set and in hours otherwise. Example: a
        /// PreviousTime1 36 hours ago gives 1.5 in day mode and 36 in hour mode. Holding obj keeps
        /// this pass from interleaving with a BackMonitor pass over the same list.
        /// </summary>
        public void viewLoad()
        {
            try
            {
                lock(obj)
                {
                    this.ConsumablesMaintenanceParameter = this._plist.GetParameter<ConsumablesMaintenanceParameter>();

                    TimeSpan sub = new TimeSpan(0);

                    foreach (ConsumablesMaintenanceListItem item in this.ConsumablesMaintenanceParameter.ConsumablesMaintenanceItem.ConsumablesMaintenanceListItem)
                    {
                        sub = DateTime.Now - item.PreviousTime1;

                        if (item.IsCalculateByDays)
                        {
                            item.Passeddays = sub.TotalDays;
                        }
                        else
                        {
                            item.Passeddays = sub.TotalHours;
                        }
                    }

                    // Reached only if the reload and the loop succeed; an exception skips this
                    // call and just shows its message.
                    ParameterHelper.RaiseValueAccept();
                }
                
                
            }
            catch (Exception e)
            {
                ZallavoControl.Controls.MessageBox.Show(e.Message);
            }
        }

        public int ConsumablesManitenanceListSelectedIndex
        {
            get
            {
                return _consumablesManitenanceListSelectedIndex;
            }

            set
            {
                _consumablesManitenanceListSelectedIndex = value;
                this.OnPropertyChanged("_consumablesManitenanceListSelectedIndex");
            }

        }

        /// <summary>
        /// Restarts the selected item's timer by setting PreviousTime1 to now and Passeddays to 0.
        /// Nothing here calls Write; btnSave does.
        /// </summary>
        public void ResetConsumablesManitenancButtonClick()
        {
            try
            {
                if (_consumablesManitenanceListSelectedIndex == -1)
                {
                    ZallavoControl.Controls.MessageBox.Show("请先选中需要处理的耗材");
                    return;
                }

                // Ignores a selection past the end of the list, e.g. index 3 on a 3-item list,
                // without any message.
                if (_consumablesManitenanceListSelectedIndex < this.ConsumablesMaintenanceParameter.ConsumablesMaintenanceItem.ConsumablesMaintenanceListItem.Count)
                {
                    this.ConsumablesMaintenanceParameter.ConsumablesMaintenanceItem.ConsumablesMaintenanceListItem[ConsumablesManitenanceListSelectedIndex].PreviousTime1 = DateTime.Now;
                    this.ConsumablesMaintenanceParameter.ConsumablesMaintenanceItem.ConsumablesMaintenanceListItem[ConsumablesManitenanceListSelectedIndex].Passeddays = 0;
                }

            }
            catch (Exception e)
            {
                ZallavoControl.Controls.MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Only an OK answer saves. The null-conditional call skips Write when no parameter is
        /// loaded, and RaiseValueAccept still runs.
        /// </summary>
        public void btnSave()
        {
            if (ZallavoControl.Controls.MessageBox.Show("是否保存", null, "确认保存", System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.OK)
            {
                this.ConsumablesMaintenanceParameter?.Write();
                ParameterHelper.RaiseValueAccept();
            }
        }

        /// <summary>
        /// Adds an item built from the dialog inputs. The blank and duplicate checks run after the
        /// confirm box, so they are reported only once the user has pressed OK. The duplicate test
        /// compares Item with ItemName exactly, untrimmed and case-sensitive.
        /// </summary>
        public void OKButtonClick()
        {
            try
            {
                if (ZallavoControl.Controls.MessageBox.Show("确认增加", null, "确认增加", System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.OK)
                {
                    if (ItemName.Trim() == "")
                    {
                        ZallavoControl.Controls.MessageBox.Show("耗材名称不能为空");
                        return;
                    }
                    if (this.ConsumablesMaintenanceParameter.ConsumablesMaintenanceItem.ConsumablesMaintenanceListItem.Count > 0)
                    {
                        for (int n = 0; n < this.ConsumablesMaintenanceParameter.ConsumablesMaintenanceItem.ConsumablesMaintenanceListItem.Count; n++)
                        {
                            if (this.ConsumablesMaintenanceParameter.ConsumablesMaintenanceItem.ConsumablesMaintenanceListItem[n].Item == ItemName)
                            {
                                ZallavoControl.Controls.MessageBox.Show("耗材列表中已存在此耗材");
                                return;
                            }
                        }
                    }
                    ConsumablesMaintenanceListItem newListItem = new ConsumablesMaintenanceListItem();
                    // Index is 1-based and taken from the current count: with 3 items, the new one
                    // gets 4.
                    newListItem.Index = this.ConsumablesMaintenanceParameter.ConsumablesMaintenanceItem.ConsumablesMaintenanceListItem.Count + 1;
                    newListItem.Item = ItemName;
                    newListItem.Recommend = RecommendDays;
                    newListItem.Setdays = Settingdays;
                    newListItem.PreviousTime1 = DateTime.Now;
                    newListItem.IsCalculateByDays = IsCalculateByDays;
                    newListItem.IsCalculateByHours = IsCalculateByHours;

                    // TimeUnit is set only for hour items; day items keep whatever a new
                    // ConsumablesMaintenanceListItem starts with.
                    if (newListItem.IsCalculateByHours)
                    {
                        newListItem.TimeUnit = "小时";
                    }
                    
                    this.ConsumablesMaintenanceParameter.ConsumablesMaintenanceItem.ConsumablesMaintenanceListItem.Add(newListItem);
                    // The dialog closes only on success; the early returns above leave it open so
                    // the input can be corrected.
                    IsAddDialogVisible = false;
                    IsEnableEdit = true;

                }
            }
            catch (Exception e)
            {
                ZallavoControl.Controls.MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Restores the input defaults and closes the dialog; the calculation-mode flags are left
        /// as they were.
        /// </summary>
        public void CancelButtonClick()
        {
            try
            {
                ItemName = "";
                RecommendDays = 30;
                Settingdays = 30;
                IsAddDialogVisible = false;
                IsEnableEdit = true;
            }
            catch (Exception e)
            {
                ZallavoControl.Controls.MessageBox.Show(e.Message);
            }
        }

        public void AddButtonClick()
        {
            try
            {
                // Ignored while the dialog is already open, so a second click does not wipe values
                // being typed.
                if (IsAddDialogVisible)
                {
                    return;
                }
                ItemName = "";
                RecommendDays = 30;
                Settingdays = 30;
                IsAddDialogVisible = true;
                IsEnableEdit = false;
            }
            catch (Exception e)
            {
                ZallavoControl.Controls.MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Removes the selected row after confirmation; the remaining items keep their Index
        /// values.
        /// </summary>
        public void DeleteButtonClick()
        {
            try
            {
                if (_consumablesManitenanceListSelectedIndex == -1)
                {
                    ZallavoControl.Controls.MessageBox.Show("请先选中需要删除的耗材");
                    return;
                }
                if (ZallavoControl.Controls.MessageBox.Show("确认删除", null, "确认删除", System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.OK)
                {
                    if (_consumablesManitenanceListSelectedIndex < this.ConsumablesMaintenanceParameter.ConsumablesMaintenanceItem.ConsumablesMaintenanceListItem.Count)
                    {
                        this.ConsumablesMaintenanceParameter.ConsumablesMaintenanceItem.ConsumablesMaintenanceListItem.RemoveAt(ConsumablesManitenanceListSelectedIndex);
                    }
                }
            }
            catch (Exception e)
            {
                ZallavoControl.Controls.MessageBox.Show(e.Message);
            }
        }


        /// <summary>
        /// Static, so every instance of this view model shares the one lock; viewLoad and
        /// BackMonitor take it while walking the list.
        /// </summary>
        public static readonly object obj = new object();

        /// <summary>
        /// Reminder loop. It waits 300000 ms (5 minutes) before the first pass, then every 600000
        /// ms (10 minutes) it updates Passeddays and collects the names of overdue items. Any
        /// exception, such as a failed IEventAggregator lookup, goes to the empty catch and ends
        /// the loop.
        /// </summary>
        public void BackMonitor()
        {
            try
            {
                Thread.Sleep(300000);

                TimeSpan sub = new TimeSpan(0);

                // Resolved once from the IoC container, before the loop starts.
                IEventAggregator eventAggregator = IoC.Get<IEventAggregator>();

                while (true)
                {
                    // Cleared on each pass, so an overdue item is reported again every 10 minutes
                    // until its timer is reset.
                    string reminderMessage = "";

                    lock (obj)
                    {
                        foreach (ConsumablesMaintenanceListItem item in this.ConsumablesMaintenanceParameter.ConsumablesMaintenanceItem.ConsumablesMaintenanceListItem)
                        {
                            sub = DateTime.Now - item.PreviousTime1;
                            // Limit in seconds with Setdays read as days: 30 gives 2,592,000.
                            double settingSeconds = item.Setdays * 24 * 60 * 60;
                            double passedSeconds = sub.TotalSeconds;

                            if (item.IsCalculateByDays)
                            {
                                item.Passeddays = sub.TotalDays;
                            }
                            else
                            {
                                item.Passeddays = sub.TotalHours;
                                // Hour mode reuses Setdays as hours: 30 gives 108,000 seconds.
                                settingSeconds = item.Setdays * 60 * 60;
                            }

                            // Strictly greater, so an item exactly at its limit is not yet
                            // reported.
                            if (settingSeconds < passedSeconds)
                            {
                                // Names are joined with a trailing slash: two overdue items A and
                                // B give A/B/.
                                reminderMessage = reminderMessage + item.Item + "/";
                            }
                        }
                    }

                    // Publishing happens after the lock is released, so subscribers never run
                    // while obj is held.
                    if (reminderMessage != "")
                    {
                        eventAggregator.Publish(new ShowAlarmEventArgs(reminderMessage + " 耗材时间已到,请及时更换并到周期保养界面处理"));
                    }

                    Thread.Sleep(600000);
                }
                
            }
            catch
            {

            }
        }
    }
}
