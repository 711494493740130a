// Stand-in for the Facebook SDK's result objects (headless stand-in): one class serves as the
// answer to every call; RawResult is the JSON text of ResultDictionary.
using System.Collections.Generic;

namespace Facebook.Unity
{
    internal sealed class Result : IGraphResult, ILoginResult, IAppRequestResult, IShareResult
    {
        private Result(IDictionary<string, object> dictionary, string error, bool cancelled)
        {
            ResultDictionary = dictionary;
            RawResult = dictionary == null ? null : FacebookJson.Serialize(dictionary);
            Error = error;
            Cancelled = cancelled;
        }

        internal static Result Success(IDictionary<string, object> dictionary) { return new Result(dictionary, null, false); }

        internal static Result Failure(string error) { return new Result(null, error, false); }

        public string Error { get; private set; }

        public IDictionary<string, object> ResultDictionary { get; private set; }

        public string RawResult { get; private set; }

        public bool Cancelled { get; private set; }
    }
}
