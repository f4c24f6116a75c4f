/*
 * Wraps a unit in a DeviceModel and exposes the connection fields of an external device form.
 * These fields are whether the form edits an existing unit, whether MAC entry is enabled, and the
 * password, which is read and written straight through that DeviceModel.
 */
using System;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Model;
using CommonLib.Channels;
using CommonLib;
using System.Linq.Expressions;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
namespace ConfigurationManager.ViewModel
{
    public class ExternalDeviceConnectionInfoViewModel : DeviceConnectionInfoBaseViewModel
    {
        bool isModifyPage;
        protected bool isMACEnabled = false;
        /// <summary>
        /// Only the unit's BaseUnit is carried into a new DeviceModel, and a unit whose UID is
        /// Guid.Empty marks the page as adding rather than modifying.
        /// </summary>
        public ExternalDeviceConnectionInfoViewModel(UnitModel selectedUnit)
            : base(new DeviceModel(selectedUnit.BaseUnit), null)
        {
            IsModifyPage = selectedUnit.UID == Guid.Empty ? false : true;
        }
        
        public bool IsModifyPage
        {
            get { return isModifyPage; }
            set
            {
                isModifyPage = value;
            }
        }

        public bool IsMACEnabled
        {
            get { return isMACEnabled; }
            set
            {
                isMACEnabled = value;
                RaisePropertyChanged("IsMACEnabled");
            }
        }
        /// <summary>
        /// Keeps no local copy: reads and writes go to the DeviceModel held as SelectedUnit, so the
        /// base must keep that type for the cast to hold.
        /// </summary>
        public string Password
        {
            get { return ((DeviceModel)SelectedUnit).Password; }
            set
            {
                ((DeviceModel)SelectedUnit).Password = value;
                RaisePropertyChanged("Password");
            }
        }
    }
} 
