/*
 * Event data that carries one alarm message, set by the constructor and replaceable later through
 * the property.
 */
namespace Zallavo.SemiFramework.SemiconductorGeneralFunction.ConsumablesMaintenance
{
    using System;

    public class ShowAlarmEventArgs : EventArgs
    {
        private string _alarmMessage = "";

        public string AlarmMessage
        {
            get { return _alarmMessage; }
            set { _alarmMessage = value; }
        }

        public ShowAlarmEventArgs(string alarmMessage)
        {
            _alarmMessage = alarmMessage;
        }
    }
}
