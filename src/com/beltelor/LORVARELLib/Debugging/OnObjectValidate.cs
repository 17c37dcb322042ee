using System.Collections.Generic;
using com.beltelor.LORVARELLib.Data;

namespace com.beltelor.LORVARELLib.Debugging {
    /// <summary>An object that reports its own setup errors.</summary>
    public interface OnObjectValidate {
        IEnumerable<ErrorMsg> onObjectValidate(UnityEngine.Object containingComponent);
    }
}
