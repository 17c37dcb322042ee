/*
 * Posts a form carrying the app name, the runtime platform and the dotted version to a ping
 * endpoint on the DSN's reporting server. It returns the in-flight WWW request to the caller.
 */
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Logger.Reporting;
using UnityEngine;

namespace com.beltelor.LORVARELGame.Vendor {
    public static class SentryAppAggregator {
        public static WWW sendPing(SentryAPI.DSN dsn, string app, VersionNumber version, ILog log) {
            var reportingUrl = dsn.reportingUrl;
            var pingUrl = $"{reportingUrl.Scheme}://{reportingUrl.Host}:{reportingUrl.Port}/ping";
            var form = new WWWForm();
            form.AddField("app", app);
            form.AddField("platform", Application.platform.ToString());
            form.AddField("version", version.withSeparator('.').asString);
            if (log.isDebug()) log.debug($"{nameof(SentryAppAggregator)}#{nameof(sendPing)} to {pingUrl}" +
                $" with {app} ({version})");
            var www = new WWW(pingUrl, form);
            www.trackWWWSend(nameof(SentryAppAggregator), form);
            return www;
        }
    }
}
