/*
 * Turns the selected unit into boolean flags and two list positions for a connection-info view.
 * Each flag compares the unit's UnitType with a model type. For cameras, sensors and relays it
 * also checks SelectedUnit.IsParentTransactionServer, so the view can show one layout for units
 * under a transaction server and another for the rest. SelIdxSubType and SelIdxTSSubType map
 * combo-box positions to and from the CHANNEL_SUB_TYPE held on the unit's BaseUnit. They write
 * straight into the model and then raise a change notification for themselves.
 */
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Model;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// Holds no state of its own; every property reads the unit kept by the base view model from
    /// the constructor.
    /// </summary>
    public class SensorConnectionInfoViewModel : DeviceConnectionInfoBaseViewModel
    {
        /// <summary>
        /// Only the unit is handed to the base class; its second argument is passed as null.
        /// </summary>
        public SensorConnectionInfoViewModel(UnitModel selectedUnit)
            : base(selectedUnit, null)
        {

        }

        #region propterties
        /// <summary>
        /// True for every unit type except TransactionServer and Recorder, so the sub-type choice
        /// shows for cameras, sensors, relays and any other type.
        /// </summary>
        public bool IsTypeVisible
        {
            get
            {
                return selectedUnit.UnitType != typeof(TransactionServer) &&
                    selectedUnit.UnitType != typeof(Recorder);
            }
        }        

        public bool IsTransactionServer
        {
            get
            {
                return selectedUnit.UnitType == typeof(TransactionServer);
            }
        }

        /// <summary>
        /// A Recorder under a transaction server gives false here, and none of the parent variants
        /// below covers recorders.
        /// </summary>
        public bool IsDevice
        {
            get
            {
                return selectedUnit.UnitType == typeof(Recorder) && !SelectedUnit.IsParentTransactionServer;
            }
        }

        public bool IsCamera
        {
            get
            {
                return selectedUnit.UnitType == typeof(Camera) && !SelectedUnit.IsParentTransactionServer;
            }
        }

        public bool IsSensor
        {
            get
            {
                return selectedUnit.UnitType == typeof(Sensor) && !SelectedUnit.IsParentTransactionServer;
            }
        }

        public bool IsAlarmOut
        {
            get
            {
                return selectedUnit.UnitType == typeof(Relay) && !SelectedUnit.IsParentTransactionServer;
            }
        }

        /// <summary>
        /// The IsParentTransactionServer* flags are the complements of IsCamera, IsSensor and
        /// IsAlarmOut for the same unit type, so for a camera, sensor or relay exactly one flag of
        /// each pair is true.
        /// </summary>
        public bool IsParentTransactionServerCamera
        {
            get
            {
                return selectedUnit.UnitType == typeof(Camera) && SelectedUnit.IsParentTransactionServer;
            }
        }

        public bool IsParentTransactionServerSensor
        {
            get
            {
                return selectedUnit.UnitType == typeof(Sensor) && SelectedUnit.IsParentTransactionServer;
            }
        }

        public bool IsParentTransactionServerAlarmOut
        {
            get
            {
                return selectedUnit.UnitType == typeof(Relay) && SelectedUnit.IsParentTransactionServer;
            }
        }

        /// <summary>
        /// Maps the unit's channel sub-type to a zero-based list position, with a separate order
        /// for each unit type: cameras use 0–6 and sensors and relays use 0–3. The getter and
        /// setter share the same tables, so an index that is set reads back unchanged.
        /// </summary>
        public int SelIdxSubType
        {
            get
            {
                if (selectedUnit.UnitType == typeof(Camera))
                {
                    // For example, a network camera reads as 1, and writing 4 turns the same
                    // camera into a thermal camera.
                    if (((Camera)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_SUB_CCTV_CAMERA)
                        return 0;
                    else if (((Camera)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_SUB_NETWORK_CAMERA)
                        return 1;
                    else if (((Camera)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_SUB_ONVIF_CAMERA)
                        return 2;
                    else if (((Camera)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_SUB_LRF_CAMERA)
                        return 3;
                    else if (((Camera)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_SUB_THERMAL_CAMERA)
                        return 4;
                    else if (((Camera)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_SUB_FUSIONE_CAMERA)
                        return 5;
                    else if (((Camera)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_SUB_EXTERNAL_CAMERA)
                        return 6;
                }
                else if (selectedUnit.UnitType == typeof(Sensor))
                {
                    // The sensor order is temperature 0, smoke 1, door 2 and other 3. This differs
                    // from SelIdxTSSubType, so the same sensor can read as a different index in
                    // the two properties.
                    if (((Sensor)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_SUB_TEMPERATURE)
                        return 0;
                    if (((Sensor)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_SUB_SMOKE)
                        return 1;
                    if (((Sensor)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_SUB_DOOR)
                        return 2;
                    if (((Sensor)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_SUB_ETC)
                        return 3;
                }
                else if (selectedUnit.UnitType == typeof(Relay))
                {
                    // Relay order: alarm out 0, siren 1, light 2, other output 3.
                    if (((Relay)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_SUB_ALARM_OUT)
                        return 0;
                    if (((Relay)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_SUB_SIREN)
                        return 1;
                    if (((Relay)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_SUB_LIGHT)
                        return 2;
                    if (((Relay)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_SUB_ETC_OUT)
                        return 3;
                }

                // Reached for any other unit type and for a sub-type missing from its type's
                // table, so both show as the first entry without changing the model.
                return 0;
            }
            set
            {
                // An index outside a type's table, or any unit type other than Camera, Sensor or
                // Relay, leaves the model unchanged, yet the notification below still fires.
                if (selectedUnit.UnitType == typeof(Camera))
                {
                    if (value == 0)
                        ((Camera)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_SUB_CCTV_CAMERA;
                    else if (value == 1)
                        ((Camera)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_SUB_NETWORK_CAMERA;
                    else if (value == 2)
                        ((Camera)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_SUB_ONVIF_CAMERA;
                    else if (value == 3)
                        ((Camera)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_SUB_LRF_CAMERA;
                    else if (value == 4)
                        ((Camera)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_SUB_THERMAL_CAMERA;
                    else if (value == 5)
                    {
                        ((Camera)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_SUB_FUSIONE_CAMERA;
                    }
                    else if (value == 6)
                        ((Camera)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_SUB_EXTERNAL_CAMERA;
                }
                else if (selectedUnit.UnitType == typeof(Sensor))
                {
                    if (value == 0)
                        ((Sensor)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_SUB_TEMPERATURE;
                    else if (value == 1)
                        ((Sensor)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_SUB_SMOKE;
                    else if (value == 2)
                        ((Sensor)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_SUB_DOOR;
                    else if (value == 3)
                        ((Sensor)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_SUB_ETC;
                }
                else if (selectedUnit.UnitType == typeof(Relay))
                {
                    if (value == 0)
                        ((Relay)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_SUB_ALARM_OUT;
                    else if (value == 1)
                        ((Relay)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_SUB_SIREN;
                    else if (value == 2)
                        ((Relay)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_SUB_LIGHT;
                    else if (value == 3)
                        ((Relay)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_SUB_ETC_OUT;
                }

                // Raised after every set so the bound selector reads the getter again and shows
                // the index the model actually holds.
                RaisePropertyChanged("SelIdxSubType");
            }
        }

        /// <summary>
        /// Sub-type index for the transaction-server sensor list, with its own shorter order: door
        /// 0, other 1, temperature 2. A smoke sensor, or any unit that is not a Sensor, reads as 0,
        /// the same as door.
        /// </summary>
        public int SelIdxTSSubType
        {
            get
            {
                if (selectedUnit.UnitType == typeof(Sensor))
                {
                    if (((Sensor)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_SUB_DOOR)
                        return 0;
                    if (((Sensor)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_SUB_ETC)
                        return 1;
                    if (((Sensor)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_SUB_TEMPERATURE)
                        return 2;
                }

                return 0;
            }
            set
            {
                if (selectedUnit.UnitType == typeof(Sensor))
                {
                    // These are separate ifs rather than else-if; a value matches at most one of
                    // them, so at most one assignment runs.
                    if (value == 0)
                        ((Sensor)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_SUB_DOOR;
                    if (value == 1)
                        ((Sensor)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_SUB_ETC;
                    if (value == 2)
                        ((Sensor)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_SUB_TEMPERATURE;
                }

                // Fires even when the unit is not a Sensor and nothing was written.
                RaisePropertyChanged("SelIdxTSSubType");
            }
        }

        #endregion
    }
}
