/*
 * Base for configuration view models: two flags that raise change notifications, an abstract
 * modification check each subclass must supply, and empty start and stop service hooks that
 * subclasses may override.
 */
using System;
using System.ServiceProcess;
using ConfigurationManager.Model;
using CommonLib.Channels;


namespace ConfigurationManager.ViewModel
{ 
    public abstract class ConfigViewModel : Infrastructure.ObservableObject
    {
        protected bool isEasyGuideMode;
        public bool IsEasyGuideMode
        {
            get { return isEasyGuideMode; }
            // Raises the notification on every assignment, even when the value is unchanged.
            set { isEasyGuideMode = value; RaisePropertyChanged("IsEasyGuideMode"); }
        }
        protected bool isVisible;
        public bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; RaisePropertyChanged("IsVisible");}
        }
        public abstract bool CheckModification();
        #region Dispose

        public override void Dispose()
        {
            GC.Collect();
        }
        #endregion

        public virtual void StartService()
        {
        }
        public virtual void StopService()
        {
        }
    }
}
