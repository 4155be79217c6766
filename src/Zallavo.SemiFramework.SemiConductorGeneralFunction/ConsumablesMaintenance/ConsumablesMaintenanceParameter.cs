/*
 * Stores the consumables maintenance settings as a parameter, exported through MEF under
 * IParameter. The parameter owns one ConsumablesMaintenanceItem, which holds an observable
 * collection of list items. Each list item keeps Item text, Recommend and Setdays values,
 * Passeddays, two previous times, an Index, a by-hours or by-days choice and its unit text. Copy
 * fills the existing item from another parameter of the same type. Clone on the item builds a new
 * collection of per-entry copies. Every setter raises a change notification only when the new
 * value differs, so bound views get one event per real change.
 */
namespace Zallavo.SemiFramework.SemiconductorGeneralFunction.ConsumablesMaintenance
{
    using System;
    using System.Xml.Serialization;
    using System.ComponentModel.Composition;
    using MwFramework.ManagerService;
    using Stylet;
    using Zallavo.SemiFramework.DefaultConfig.Extends;
    using Zallavo.SemiFramework.DefaultConfig;

    /// <summary>
    /// The Export attribute lets a MEF container find this class when IParameter exports are
    /// requested.
    /// </summary>
    [Export(typeof(IParameter))]
    public class ConsumablesMaintenanceParameter : ParameterBase
    {
        /// <summary>
        /// Initialised inline so a new parameter never starts with a null item; Copy writes into
        /// this instance rather than replacing it.
        /// </summary>
        public ConsumablesMaintenanceItem ConsumablesMaintenanceItem { get; set; } = new ConsumablesMaintenanceItem();
        #region Public Method
        public override void Copy(IParameter source)
        {
            // A null source, or a source of another IParameter type, fails the as-cast, and Copy
            // then leaves this parameter unchanged.
            var sourceParameter = source as ConsumablesMaintenanceParameter;
            if (sourceParameter != null)
            {
                ConsumablesMaintenanceItem.Copy(sourceParameter.ConsumablesMaintenanceItem);
            }
        }
        #endregion
    }
    public class ConsumablesMaintenanceItem : PropertyChangedBase, IParameterItem
    {
        #region Field
        /// <summary>
        /// Starts as an empty collection, but the setter accepts null, and Clone tolerates that
        /// case.
        /// </summary>
        private ObservableCollectionExtension<ConsumablesMaintenanceListItem> _consumablesMaintenanceListItem = new ObservableCollectionExtension<ConsumablesMaintenanceListItem>();
        #endregion
        #region Property
        ////属性内属性配置集合
        public ObservableCollectionExtension<ConsumablesMaintenanceListItem> ConsumablesMaintenanceListItem
        {
            get { return _consumablesMaintenanceListItem; }
            set
            {
                // Compares references, so assigning the same collection instance raises no event,
                // and adds or removes inside the collection never pass through this setter.
                if (_consumablesMaintenanceListItem != value)
                {
                    _consumablesMaintenanceListItem = value;
                    this.OnPropertyChanged(nameof(ConsumablesMaintenanceListItem));
                }
            }
        }
        #endregion
        #region Public Method
        public IParameterItem Clone()
        {
            var newItem = new ConsumablesMaintenanceItem();
            // The copy gets its own collection, so adding clones never touches the source's
            // collection.
            newItem.ConsumablesMaintenanceListItem = new ObservableCollectionExtension<ConsumablesMaintenanceListItem>();
            // A null or empty source still yields an item with an empty, non-null collection.
            if (ConsumablesMaintenanceListItem != null && ConsumablesMaintenanceListItem.Count != 0)
            {
                foreach (var i in ConsumablesMaintenanceListItem)
                {
                    // Each entry is cloned on its own, so edits to the copy's entries leave the
                    // originals alone.
                    newItem.ConsumablesMaintenanceListItem.Add(i.Clone() as ConsumablesMaintenanceListItem);
                }
            }
            return newItem;
        }

        #endregion
    }
    public class ConsumablesMaintenanceListItem : PropertyChangedBase, IParameterItem
    {
        #region Field
        private string _item = "";
        /// <summary>
        /// New entries default to 30 for both Recommend and Setdays, with zero Passeddays.
        /// </summary>
        private double _recommend = 30;
        private double _setdays = 30;
        private double _passeddays = 0;
        /// <summary>
        /// Both previous times start at zero ticks, the same value as DateTime.MinValue.
        /// </summary>
        private DateTime _previousTime1 = new DateTime(0);
        private DateTime _previousTime2 = new DateTime(0);
        private int _index = 0;
        /// <summary>
        /// The two calculation flags start as by-days, and the unit text matches that default; the
        /// setters do not keep the flags or the text in step with each other.
        /// </summary>
        private bool _isCalculateByHours = false;
        private bool _isCalculateByDays = true;
        private string _timeUnit = "天";
        #endregion
        #region Property
        public string Item
        {
            get { return _item; }
            set
            {
                // String comparison is by value, so setting equal text raises no event.
                if (_item != value)
                {
                    _item = value;
                    this.OnPropertyChanged(nameof(Item));
                }
            }
        }
        public double Recommend
        {
            get { return _recommend; }
            set
            {
                if (_recommend != value)
                {
                    _recommend = value;
                    this.OnPropertyChanged(nameof(Recommend));
                }
            }
        }
        public double Setdays
        {
            get { return _setdays; }
            set
            {
                if (_setdays != value)
                {
                    _setdays = value;
                    this.OnPropertyChanged(nameof(Setdays));
                }
            }
        }
        public DateTime PreviousTime1
        {
            get { return _previousTime1; }
            set
            {
                if (_previousTime1 != value)
                {
                    _previousTime1 = value;
                    this.OnPropertyChanged(nameof(PreviousTime1));
                }
            }
        }
        public DateTime PreviousTime2
        {
            get { return _previousTime2; }
            set
            {
                if (_previousTime2 != value)
                {
                    _previousTime2 = value;
                    this.OnPropertyChanged(nameof(PreviousTime2));
                }
            }
        }
        public double Passeddays
        {
            get { return _passeddays; }
            set
            {
                if (_passeddays != value)
                {
                    _passeddays = value;
                    this.OnPropertyChanged(nameof(Passeddays));
                }
            }
        }
        public int Index
        {
            get { return _index; }
            set
            {
                if (_index != value)
                {
                    _index = value;
                    this.OnPropertyChanged(nameof(Index));
                }
            }
        }
        public bool IsCalculateByHours
        {
            get { return _isCalculateByHours; }
            set
            {
                if (_isCalculateByHours != value)
                {
                    _isCalculateByHours = value;
                    this.OnPropertyChanged(nameof(IsCalculateByHours));
                }
            }
        }
        public bool IsCalculateByDays
        {
            get { return _isCalculateByDays; }
            set
            {
                if (_isCalculateByDays != value)
                {
                    _isCalculateByDays = value;
                    this.OnPropertyChanged(nameof(IsCalculateByDays));
                }
            }
        }
        public string TimeUnit
        {
            get { return _timeUnit; }
            set
            {
                if (_timeUnit != value)
                {
                    _timeUnit = value;
                    this.OnPropertyChanged(nameof(TimeUnit));
                }
            }
        }
        #endregion
        #region Public Method
        public IParameterItem Clone()
        {
            // The fields declared here are all value types or strings, so the memberwise copy
            // shares no mutable state declared in this class.
            return this.MemberwiseClone() as IParameterItem;
        }

        #endregion
    }

}
