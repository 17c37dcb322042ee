namespace com.beltelor.LORVARELLib.Components.Interfaces {
    // Unity messages, as interfaces so that implementing one is checked by the compiler.
    public interface IMB_Awake { void Awake(); }
    public interface IMB_Start { void Start(); }
    public interface IMB_OnDestroy { void OnDestroy(); }
}
