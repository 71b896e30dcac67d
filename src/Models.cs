/*
 * Holds serialization models and a WebSocket client. The XmlSerializer types map a
 * root/resultSet/row structure and a recursive div tree, which GetDoc uses to read receipts.
 * Request and Response are message shapes whose lowercase property names match their JSON keys.
 * WsClient wraps a WebSocket4Net socket. It is used by constructing it, calling conn to open it,
 * sending with processMsg and finishing with closeConn.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using WebSocket4Net;

namespace Resto.Front.Api.PrivatBankPlugin
{
    [XmlRoot(ElementName = "resultSet")]
    public class ResultSet
    {
        /// <summary>
        /// Each repeated "row" element becomes one entry in the list.
        /// </summary>
        [XmlElement(ElementName = "row")]
        public List<Row> Row { get; set; }
    }

    [XmlRoot(ElementName = "root")]
    public class Root
    {
        [XmlElement(ElementName = "query")]
        public string Query { get; set; }

        [XmlElement(ElementName = "resultSet")]
        public ResultSet ResultSet { get; set; }
    }

    [XmlRoot(ElementName = "row")]
    public class Row
    {
        [XmlElement(ElementName = "id")]
        public string Id { get; set; }

        [XmlElement(ElementName = "deleted")]
        public string Deleted { get; set; }

        [XmlElement(ElementName = "lastModifyNode")]
        public LastModifyNode LastModifyNode { get; set; }

        [XmlElement(ElementName = "revision")]
        public string Revision { get; set; }

        [XmlElement(ElementName = "type")]
        public string Type { get; set; }

        /// <summary>
        /// The content of the xml element is kept as a plain string and is not parsed further.
        /// </summary>
        [XmlElement(ElementName = "xml")]
        public string Xml { get; set; }
    }

    [XmlRoot(ElementName = "lastModifyNode")]
    public class LastModifyNode
    {
        /// <summary>
        /// Only the "null" attribute of lastModifyNode is mapped.
        /// </summary>
        [XmlAttribute(AttributeName = "null")]
        public string Null { get; set; }
    }

    [XmlRoot(ElementName = "name")]
    public class Name
    {
        [XmlElement(ElementName = "customValue")]
        public string CustomValue { get; set; }
    }

    /// <summary>
    /// One class serves every nesting level, so a div tree of any depth deserializes into nested
    /// Divs lists.
    /// </summary>
    [XmlRoot(ElementName = "div")]
    public class Div
    {
        [XmlAttribute(AttributeName = "id")]
        public string Id { get; set; }

        [XmlText]
        public string Text { get; set; }

        [XmlElement(ElementName = "div")]
        public List<Div> Divs { get; set; }
    }

    /// <summary>
    /// All values are strings. With Newtonsoft.Json's default naming, these properties serialize as
    /// the lowercase keys shown.
    /// </summary>
    public class RequestParams
    {
        public string amount { get; set; }
        public string discount { get; set; }
        public string merchantId { get; set; }
        public string rrn { get; set; }
        public string check { get; set; }
    }

    public class Request
    {
        public string method { get; set; }
        public int step { get; set; }
        /// <summary>
        /// The @ prefix lets the C# keyword params be used as a property name, so it serializes as
        /// the key "params".
        /// </summary>
        public RequestParams @params { get; set; }
    }

    //this response is similar to the request
    public class Response
    {
        /// <summary>
        /// Unlike Request, it carries an error flag with a description, and params is of type
        /// Models.ResponseParams.
        /// </summary>
        public string method { get; set; }
        public int step { get; set; }
        public Models.ResponseParams @params { get; set; }
        public bool error { get; set; }
        public string errorDescription { get; set; }
    }

    public class WsClient
    {
        private readonly string url;
        private readonly WebSocket ws;

        /// <summary>
        /// Only creates the socket; nothing connects until conn is called.
        /// </summary>
        public WsClient(string url)
        {
            this.url = url;
            this.ws = new WebSocket(this.url);
        }

        /// <summary>
        /// Open starts the connection. The result is read after a fixed 5-second wait on a pool
        /// thread, even when the socket opens sooner. An exception from Open is logged and gives
        /// false.
        /// </summary>
        public async Task<bool> conn()
        {
            try
            {
                this.ws.Open();

                return await Task.Run(() =>
                {
                    Thread.Sleep(TimeSpan.FromSeconds(5));
                    return this.ws.State == WebSocketState.Open;
                });
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.ToString());
                return false;
            }
        }

        public async Task<string> processMsg(string message)
        {
            string answer = null;
            try
            {
                // Both handlers write to the local answer: MessageReceived for text frames, and
                // DataReceived for binary frames decoded as UTF-8.
                ws.MessageReceived += (a, e) =>
                {
                    answer = e.Message;
                };
                ws.DataReceived += (a, e) =>
                {
                    answer = System.Text.Encoding.UTF8.GetString(e.Data);
                };
                // The handlers are attached before Send so that a fast reply still sets answer.
                ws.Send(message);
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.ToString());
                throw ex;
            }
            // Polls every second until a reply arrives or the configured timeout passes, then
            // returns null. Because it sleeps before the first check, the earliest return is about
            // one second after sending.
            return await Task.Run(() =>
            {
                var time = Properties.Settings.Default.timeout;
                var start = DateTime.Now;
                while (DateTime.Now.Subtract(start) < time)
                {
                    Thread.Sleep(1000);
                    if (answer != null)
                    {
                        return answer;
                    }
                }
                return null; // timeout
            });
        }

        public async void closeConn(System.Net.WebSockets.WebSocketCloseStatus wcs, string msg)
        {
            try
            {
                // Any exception from Close is logged and not rethrown.
                this.ws.Close();
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.ToString());
            }
        }
    }
}
