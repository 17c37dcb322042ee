/*
 * Supplies two marker implementations of IAdsEnabledWhen whose only behaviour is returning their
 * name from ToString.
 */
namespace com.beltelor.LORVARELGame.Configuration {
    public static class AdsEnabledWhen {
        public class Never : IAdsEnabledWhen {
            public override string ToString() { return "Never"; }
        }

        public class IfNotPurchased: IAdsEnabledWhen {
            public override string ToString() { return "IfNotPurchased"; }
        }
    }
}
