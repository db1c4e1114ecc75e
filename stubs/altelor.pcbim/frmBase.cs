// Stand-in for the maker's base library altelor.pcbim, which can't be had, written from the add-in's calls:
// the base of its windows, which keeps the sign-in and sends the backend requests (to stubs/PCBIMServer).
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using System.Windows;
using altelor.pcbim.common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace altelor.pcbim
{
    /// <summary>
    /// Base of the add-in's windows: keeps the user's sign-in and sends requests to the backend.
    /// The backend address is read from altelor.pcbim.json beside this library; the sign-in is kept
    /// in the user's profile until LoginOut.
    /// </summary>
    public class frmBase : Window
    {
        private const string SettingFile = "altelor.pcbim.json";
        private static readonly string LoginFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "altelor.pcbim", "login.json");

        /// <summary>
        /// Asks for user name and password when nobody is signed in.
        /// </summary>
        public frmBase() : this(true)
        {
        }

        /// <param name="login">false skips the sign-in check</param>
        public frmBase(bool login)
        {
            if (login && !CheckLogin())
            {
                new LoginWnd(this).ShowDialog();
            }
        }

        /// <summary>
        /// Name of the signed-in user, null when nobody is signed in.
        /// </summary>
        public string UserName
        {
            get { return ReadLogin()?["username"]?.ToString(); }
        }

        public bool CheckLogin()
        {
            return !string.IsNullOrEmpty(ReadLogin()?["token"]?.ToString());
        }

        /// <summary>
        /// Ends the sign-in on the server and forgets it here.
        /// </summary>
        public void LoginOut()
        {
            JObject login = ReadLogin();
            if (login == null) return;
            RequestBase rb = new RequestBase();
            rb.addParmaeter("token", login["token"]?.ToString());
            commonMethodJson("/api/user/logout", rb);
            File.Delete(LoginFile);
        }

        /// <summary>
        /// Signs in through the server and remembers the sign-in.
        /// </summary>
        /// <returns>null on success, otherwise the server's message</returns>
        internal string Login(string userName, string password)
        {
            RequestBase rb = new RequestBase();
            rb.addParmaeter("username", userName);
            rb.addParmaeter("password", password);
            Hashtable ht = commonMethodJson("/api/user/login", rb);
            if (ht["statusCode"].ToString() != "200")
            {
                return ht["message"].ToString();
            }
            JToken row = JArray.Parse(ht["data"].ToString())[0];
            Directory.CreateDirectory(Path.GetDirectoryName(LoginFile));
            File.WriteAllText(LoginFile, new JObject { ["username"] = row["username"], ["token"] = row["token"] }.ToString(), Encoding.UTF8);
            return null;
        }

        /// <summary>
        /// Posts the request's parameters as JSON to the backend path.
        /// </summary>
        /// <returns>statusCode, message and data (JSON text) of the answer; a failed connection
        /// gives statusCode 500, its message and empty data</returns>
        public Hashtable commonMethodJson(string path, RequestBase body)
        {
            string text;
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    string token = ReadLogin()?["token"]?.ToString();
                    if (token != null) client.Headers["token"] = token;
                    text = client.UploadString(ServerAddress() + path, JsonConvert.SerializeObject(body));
                }
            }
            catch (WebException ex) when (ex.Response != null)
            {
                using (StreamReader reader = new StreamReader(ex.Response.GetResponseStream(), Encoding.UTF8))
                {
                    text = reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                return Answer("500", "无法连接服务器：" + ex.Message, "[]");
            }

            JObject answer;
            try
            {
                answer = JObject.Parse(text);
            }
            catch (JsonException)
            {
                return Answer("500", "服务器返回无效数据：" + text, "[]");
            }
            Hashtable ht = Answer(answer["statusCode"]?.ToString() ?? "500", answer["message"]?.ToString() ?? "", answer["data"]?.ToString(Formatting.None) ?? "[]");
            // A sign-in the server no longer knows is forgotten, so the next window asks again.
            if (ht["statusCode"].ToString() == "401" && File.Exists(LoginFile))
            {
                File.Delete(LoginFile);
            }
            return ht;
        }

        private static Hashtable Answer(string statusCode, string message, string data)
        {
            return new Hashtable { { "statusCode", statusCode }, { "message", message }, { "data", data } };
        }

        private static string ServerAddress()
        {
            string file = Path.Combine(Path.GetDirectoryName(typeof(frmBase).Assembly.Location), SettingFile);
            return JObject.Parse(File.ReadAllText(file, Encoding.UTF8))["ServerAddress"].ToString().TrimEnd('/');
        }

        private static JObject ReadLogin()
        {
            return File.Exists(LoginFile) ? JObject.Parse(File.ReadAllText(LoginFile, Encoding.UTF8)) : null;
        }
    }
}
