// Stand-in for the Facebook SDK (Facebook.Unity), a sign-in service that is not here. Init calls
// back at once; requests answer through their callback with Answer, which a test sets (by
// default an error result, "not available"); logged calls are kept in Calls.
using System;
using System.Collections.Generic;

namespace Facebook.Unity {
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod {
        GET,
        POST,
        DELETE
    }

    public interface IResult {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult {
    }

    public interface IAppRequestResult : IResult {
    }

    public interface IGraphResult : IResult {
    }

    public interface IShareResult : IResult {
    }

    public class Result : ILoginResult, IAppRequestResult, IGraphResult, IShareResult {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
    }

    public static class FB {
        public static Result Answer = new Result { Error = "not available" };
        public static readonly List<string> Calls = new List<string>();

        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Unlike the SDK, which initializes asynchronously, this stub marks itself initialized and
        /// calls onInitComplete at once, and onHideUnity is never called.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity) {
            IsInitialized = true;
            onInitComplete();
        }

        public static void ActivateApp() {
            Calls.Add("ActivateApp");
        }

        public static void LogOut() {
            Calls.Add("LogOut");
        }

        /// <summary>
        /// The permissions are ignored and no login dialog is shown, unlike the SDK; the callback
        /// gets the shared Answer before this call returns.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) {
            callback(Answer);
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, FacebookDelegate<IAppRequestResult> callback = null) {
            callback(Answer);
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback) {
            callback(Answer);
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback) {
            callback(Answer);
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) {
            string args = parameters == null ? string.Empty : string.Join(",", parameters);
            Calls.Add("LogAppEvent " + logEvent + " " + valueToSum + " " + args);
        }

        public static void LogPurchase(float logPurchase, string currency) {
            Calls.Add("LogPurchase " + logPurchase + " " + currency);
        }
    }
}
