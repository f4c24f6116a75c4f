using CommonLib;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.Model
{
    /// <summary>
    /// Backup리스트 및, 상태 리스트 DataGrid에서 사용되는 Model
    /// </summary>
    public class BaseObjModel : ObservableObject
    {
        protected BaseObj obj;

        /// <summary>
        /// Keeps the given object itself, so grid edits go straight to it.
        /// </summary>
        public BaseObjModel(BaseObj obj)
        {
            this.obj = obj;
        }
        
    }

}
