namespace com.beltelor.LORVARELLib.Data {
    /// <summary>An error text, with the object it is about if any.</summary>
    public sealed class ErrorMsg {
        public readonly string message;
        public readonly UnityEngine.Object context;

        public ErrorMsg(string message, UnityEngine.Object context = null) {
            this.message = message;
            this.context = context;
        }

        public override string ToString() => context ? $"{message} (in {context})" : message;
    }
}
