using QuadeDor.JsonObjects;
using System;
using System.IO;
using System.Net;
using System.Text;

using Newtonsoft.Json;

namespace QuadeDor
{
    internal class FirserverRestAPI
    {
        private static readonly String URI_FIND_FACES_FMT = "http://{0}:{1}/firserver/FindFaces";

        private static FirserverRestAPI _instance;
        private String _host;
        private String _firserverId;
        private UInt16 _port;

        internal Boolean Inited { get; private set; }

        private FirserverRestAPI()
        {
            _host = "localhost";
            _port = 10000;
            _firserverId = "1";
            Inited = false;
        }
        internal static FirserverRestAPI Get()
        {
            if (_instance == null)
                _instance = new FirserverRestAPI();

            return _instance;
        }
        internal Boolean Init(String host, String serverId, UInt16 port)
        {
            this._host = host;
            this._firserverId = serverId;
            this._port = port;
            this.Inited = !(String.IsNullOrWhiteSpace(_host) || String.IsNullOrWhiteSpace(_firserverId) || _port <= 1000);
            return this.Inited;
        }

        internal Boolean TryCheckPersonPhoto(String imageData, out JFacesResponse response, out String errorString)
        {
            // default values
            response = null;

            // firserver not setuped
            if (!Inited)
            {
                errorString = account_manager_run.Properties.Resources.GUIPersonModFirNotInited;
                return false;
            }

            // make request parameters
            StringWriter swReq = new StringWriter();
            new JsonSerializer().Serialize(swReq, new JFindFaces(_firserverId, 0, imageData));
            Byte[] bDataReq = Encoding.UTF8.GetBytes(swReq.ToString());

            // make request
            try
            {
                HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(String.Format(URI_FIND_FACES_FMT, _host, _port));
                webReq.ContentType = "application/json; text/xml; encoding='utf-8'";
                webReq.KeepAlive = true;
                webReq.Method = "POST";
                webReq.ContentLength = bDataReq.Length;
                // write requestbody
                webReq.GetRequestStream().Write(bDataReq, 0, bDataReq.Length);

                // get respnse
                HttpWebResponse webResp = (HttpWebResponse)webReq.GetResponse();
                // make response object
                StreamReader sr = new StreamReader(webResp.GetResponseStream(), Encoding.UTF8);
                response = JsonSerializer.Create().Deserialize(new StringReader(sr.ReadToEnd()), typeof(JFacesResponse)) as JFacesResponse;

                errorString = String.Empty;
                return true;
            }
            catch (WebException ex)
            {
                errorString = ex.Message;
                return false;
            }
        }
    }
}
