using com.beltelor.LORVARELLib.Android.Bindings;
using com.beltelor.LORVARELLib.Android.Bindings.android.app;
using com.beltelor.LORVARELLib.Android.Bindings.android.content;

namespace com.beltelor.LORVARELGame.AdNetworks {
}
