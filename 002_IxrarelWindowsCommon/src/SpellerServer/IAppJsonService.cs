/*
 * WCF REST contract that exposes spelling, prediction, speech, word-list, settings and logging
 * operations over HTTP. GET operations get their arguments as strings bound from URI template
 * segments. POST operations with a single Stream parameter receive the raw request body unparsed,
 * so the implementation must read and decode it itself. Most operations reply in JSON; those with
 * no ResponseFormat use the endpoint's default format.
 */
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;
using Ixrarel.Windows.Common.Wordlists;

namespace Ixrarel.Windows.Common.SpellerServer
{
   
    [ServiceContract]
    public interface IAppJsonService
    {
       

        #region Web Methods ************************************************************

        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "ping/")]
        PingJsonSvcResult Ping();

        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "notifyproductadded/")]
        string NotifyProductAdded();

        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "correction")]
        CorrectionJsonSvcResult Correction(Stream data);

        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "sentenceCorrection")]
        string SentenceCorrection(Stream data);

        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare,
            UriTemplate = "prediction")]
        PredictionJsonSvcResult Prediction(Stream data);

        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "GetSuggestionHotKeys")]
        HotKeyJsonResult GetSuggestionHotKeys(Stream data);

        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "add/word/{word}")]
        string AddWord(string word);

        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "setactive/{active}/{mode}")]
        string SetTpActive(string active, string mode);

        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "add/replacement/{word}")]
        string AddReplacement(string word);

        /// <summary>
        /// Unlike most operations here, no ResponseFormat is set, so the returned string uses the
        /// default response format.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "text")]
        string GetTextFromWeb(Stream data);

        [OperationContract]
        [WebInvoke(
            Method = "POST",
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Bare,
            UriTemplate = "speekWord")]
        string SpeekWord(Stream dataStream);

        [OperationContract]
        [WebInvoke(
            Method = "POST",
            ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Bare,
            UriTemplate = "speeksentence")]
        string SpeekSentence(Stream dataStream);

        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare,
            UriTemplate = "speekSuggestion")]
        string SpeekSuggestion(Stream data);

        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "GetStyles")]
        string GetSettingsCSS();

        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, UriTemplate = "settings")]
        string GetSettings();

        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare,
            UriTemplate = "GetLocalization")]
        LocalizationJsonResult GetLocalization();

        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare,
            UriTemplate = "Log/{message}/{logLevel}")]
        string AddToLog(string message, string logLevel);

        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare,
            UriTemplate = "ClickAtPoint/{x}/{y}/{a}/{w}")]
        string ClickOnError(string x, string y, string a, string w);

        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "spellcheckfinished/")]
        string SpellCheckFinished(bool wasIntrupted);

        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare,
            UriTemplate = "hideSuggestions")]
        string HideSuggestions();

        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "speakChar")]
        bool SpeakChar(Stream data);

        #endregion
    }
}
