/*
 * Wraps another INotifyPropertyChanged status object and re-raises each of its change events as
 * its own, with the same property name and this instance as sender. Derived classes map abstract
 * signal names to values through GetPropertyValue. Forwarding runs only between AttachHookMonitor
 * and ReleaseHookMonitor.
 */
namespace Zallavo.SemiFramework.SemiConductorGeneralFunction.Data
{
    using System.ComponentModel;

    public abstract class StatusStructBase : INotifyPropertyChanged
    {
        INotifyPropertyChanged _omronStatusStruct;

        public abstract string CutPauseSignalName { get; }
        public abstract string CutStopSignalName { get; }
        public abstract string CutDoneSignalName { get; }   //切割完成
        public abstract string CutGoingIDSignalName { get; }    //当前切割道ID
        public abstract string CutFinishIDSignalName { get; }   //上一段切割完成的切割道ID

        //下发切割数据A完成
        public abstract string CutDataRequestASignalName { get; }
        //下发切割数据A1完成
        public abstract string CutDataRequestA1SignalName { get; }

        public abstract object GetPropertyValue(string propertyName);

        public StatusStructBase(INotifyPropertyChanged omronStatusStruct)
        {
            _omronStatusStruct = omronStatusStruct;
        }

        internal protected void AttachHookMonitor()
        {
            // Removing the handler before adding it means repeated attach calls still leave a
            // single subscription.
            _omronStatusStruct.PropertyChanged -= OmronStatusStruct_PropertyChanged;
            _omronStatusStruct.PropertyChanged += OmronStatusStruct_PropertyChanged;
        }

        internal protected void ReleaseHookMonitor()
        {
            // Removing a handler that is not attached does nothing, so release is harmless without
            // a prior attach.
            _omronStatusStruct.PropertyChanged -= OmronStatusStruct_PropertyChanged;
        }

        private void OmronStatusStruct_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
