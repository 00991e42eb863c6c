/*
 * Keeps a TCP connection to the login server on a background thread and turns its messages into
 * updates of shared static game state and UI flags. start creates the socket and runs read, which
 * connects when needed and then loops over frames: one command byte, a four-byte little-endian
 * length, and that many bytes of UTF-16 JSON. Ping frames only refresh the online timer; every
 * other frame goes to update, which deserializes by command and fills MainDataModel, view flags
 * and the alert list. Outgoing messages use the same layout, and each one is written on its own
 * thread under a mutex shared by all instances.
 */
using System;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using System.Net.Sockets;
using System.Collections.Generic;
using SqlAdapter;

namespace netAPP
{
    using UnityEngine;

    public class LoginServerClient
    {
        /// <summary>
        /// Блокировка нужна на случай, если несколько потоков одновременно захотят отправить 
        /// сообщения, все они будут записаны в сет друг за другом.
        /// A lock required in case if some threads want to send messages at same time.
        /// </summary>
        public static Mutex mtx = new Mutex();
        #region Переменные
        //Переменные
        public bool newConnect;
        /// <summary>
        /// While true, the read loop does not log OFFLINE when pings stop.
        /// </summary>
        internal static bool IsWaitingForNewInstanceConnect = true;
        /// <summary>
        /// Set by Reconnect; the read loop clears it each time it finds the socket disconnected and
        /// tries to connect.
        /// </summary>
        internal static bool Reconnecting;

        public string Login = String.Empty;
        public string Pass = String.Empty;
        public string AppServerIp;
        /// <summary>
        /// Both server strings must be host:port, because connect splits on ':' and parses the
        /// second part as the port.
        /// </summary>
        public string primary_login_server;
        public string secondary_login_server;
        /// <summary>
        /// Fixed 10,000,000-byte receive buffer; a frame whose stated length exceeds it is rejected
        /// with InvalidDataException.
        /// </summary>
        private byte[] readBuffer = new byte[10000000];
        private byte[] writeBuffer;
        private Stream input;
        private Stream output;

        /// <summary>
        /// Pushed to 30 seconds after each ping, and to 8 seconds ahead by Reconnect.
        /// </summary>
        internal static DateTime TimeForNextReconnect;
        protected Thread reader;
        protected TcpClient tcp;

        #endregion
        public bool Connected { get { return tcp.Connected; } }

        private string _ip;
        private DateTime _lastPingDateTime;
        /// <summary>
        /// True for five seconds after the last ping: a ping at time T keeps it true until T + 5 s.
        /// Before any ping it is false.
        /// </summary>
        internal bool CurrentOnlineStatus { get { return DateTime.Now <= _lastPingDateTime.AddSeconds(5); } }

        internal bool work = true;
        /// <summary>
        /// The reader thread does both the connecting and the reading, so start returns at once.
        /// </summary>
        public void start()
        {
            tcp = new TcpClient();
            new Thread(read).Start();
        }

        /// <summary>
        /// Puts a fresh instance in MainController.LoginClient instead of reusing this one, calls
        /// MainObjectScript.FirstConnect, then sets the next reconnect time 8 seconds out.
        /// </summary>
        internal static void Reconnect()
        {
            Reconnecting = true;
            MainController.LoginClient = new LoginServerClient();
            MainObjectScript.FirstConnect();
            TimeForNextReconnect = DateTime.Now.AddSeconds(8);
        }
        /// <summary>
        /// Tries the primary server first and returns once it is connected and the authorization
        /// messages are queued. Any failure falls through to the secondary server; if that also
        /// fails, the thread sleeps one second before the read loop checks again.
        /// </summary>
        private void connect()
        {
            try
            {
                var ipArray = primary_login_server.Split(':');
                tcp.Connect(ipArray[0], Convert.ToInt32(ipArray[1]));

                // Input and output are the same network stream, read here and written in _send.
                input = tcp.GetStream();
                output = tcp.GetStream();
                autorisation();
                return;
            }
            catch (Exception ex)
            {
            }
            try
            {
                var ipArray = secondary_login_server.Split(':');
                tcp.Connect(ipArray[0], Convert.ToInt32(ipArray[1]));

                input = tcp.GetStream();
                output = tcp.GetStream();
                autorisation();
            }
            catch (Exception ex)
            {
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Accepts a certificate only when the SSL policy checks report no errors.
        /// </summary>
        private static bool VerifyServerCertificate(object sender
       , X509Certificate certificate
       , X509Chain chain
       , SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        private void read()
        {
            try
            {
                while (work)
                {
                    // Connecting happens inside the loop, so it is retried until tcp reports
                    // connected or work is cleared.
                    if (!tcp.Connected)
                    {
                        Reconnecting = false;
                        connect();
                        continue;
                    }

                    if (!CurrentOnlineStatus && MainDataModel.CurrentCharacter != null
                        && !IsWaitingForNewInstanceConnect) //To avoid throwing exceptions.
                    {
                        Debug.LogError("OFFLINE");
                    }

                    // The first byte of each frame is the command.
                    input.Read(readBuffer, 0, 1);
                    var cmd = (CommandEnum)readBuffer[0];
                    // Read may return fewer bytes than asked, so this loop keeps reading until all
                    // four length bytes are in; a zero return means the peer closed the stream.
                    var headerRead = input.Read(readBuffer, 0, 4);//length
                    while (headerRead != 4)
                    {
                        var headerCount = input.Read(readBuffer, headerRead, 4 - headerRead);
                        if (headerCount <= 0)
                        {
                            throw new EndOfStreamException();
                        }
                        headerRead = headerRead + headerCount;
                    }
                    // Little-endian length: bytes 16, 0, 0, 0 give 16, and bytes 0, 1, 0, 0 give
                    // 256.
                    Int32 origsize = readBuffer[0] + (readBuffer[1] << 8) + (readBuffer[2] << 16) + (readBuffer[3] << 24);
                    if (origsize < 0 || origsize > readBuffer.Length)
                    {
                        throw new InvalidDataException("Invalid message length: " + origsize);
                    }
                    Int32 size = 0;
                    Int32 tmpSize = origsize;
                    // Fills the buffer from offset 0 until origsize bytes have arrived, pausing 10
                    // ms between partial reads; the body overwrites the header bytes.
                    while (size != origsize)
                    {
                        tmpSize = origsize - size;
                        var readCount = input.Read(readBuffer, size, tmpSize);
                        if (readCount <= 0)
                        {
                            throw new EndOfStreamException();
                        }
                        size = size + readCount;
                        if (size != origsize)
                        {
                            Thread.Sleep(10);
                        }

                    }
                    // A ping refreshes the online timer and moves the reconnect time 30 seconds
                    // ahead, without decoding its body.
                    if (cmd == CommandEnum.Ping)
                    {
                        _lastPingDateTime = DateTime.Now;
                        TimeForNextReconnect = _lastPingDateTime.AddSeconds(30);
                        continue;
                    }
                    // Encoding.Unicode is UTF-16 little-endian, the same encoding _send writes.
                    string data = (Encoding.Unicode.GetString(readBuffer, 0, origsize));

                    update(cmd, data);
                }
            }
            catch (Exception ec)
            {
            }


        }

        /// <summary>
        /// Returns at once; each message is handed to a new thread, which writes it under the
        /// shared mutex.
        /// </summary>
        internal void send(CommandEnum cmd, object data)
        {
            new Thread(_send).Start(new message(cmd, data));
        }

        /// <summary>
        /// Carries the command and payload into the sending thread, because Thread.Start accepts a
        /// single object.
        /// </summary>
        class message
        {
            public CommandEnum cmd;
            public object data;
            public message(CommandEnum cmd, object data)
            {
                this.cmd = cmd;
                this.data = data;
            }
        }
        private void _send(object parametr)
        {
            message mes = (message)parametr;
            try
            {
                mtx.WaitOne();
                output.WriteByte((byte)mes.cmd);
                // The payload becomes JSON encoded as UTF-16, so the length written next is in
                // bytes: data "ok" serializes to four characters with its quotes, which is 8
                // bytes.
                writeBuffer = Encoding.Unicode.GetBytes(JsonConvert.SerializeObject(mes.data));
                // BitConverter writes the four length bytes in the machine's byte order.
                output.Write(BitConverter.GetBytes(writeBuffer.Length), 0, 4);
                output.Write(writeBuffer, 0, writeBuffer.Length);
                output.Flush();
            }
            catch (Exception ex)
            {
                // A failed write is stored in ExceptionForLogString instead of being thrown on the
                // worker thread.
                MainObjectScript.ExceptionForLogString = "Client.send.error:" + ex.ToString();
            }
            finally
            {
                mtx.ReleaseMutex();
            }
        }

        /// <summary>
        /// Queues the version first, then the stored login when its name is not empty, then the
        /// current character's name when one is selected, so after a reconnect the server receives
        /// the existing login and character again.
        /// </summary>
        public void autorisation()
        {
            send(CommandEnum.Version, DataSource.ServerVersion);
            if (MainDataModel.Login.Name != String.Empty && MainDataModel.Login.Name != String.Empty)
            {
                send(CommandEnum.Login, MainDataModel.Login);
            }
            if (MainDataModel.CurrentCharacter != null && MainDataModel.CurrentCharacter.Name != string.Empty)
            {
                send(CommandEnum.CharSelection, MainDataModel.CurrentCharacter.Name);
            }
        }

        /// <summary>
        /// Clearing work ends the read loop after its current blocking read returns; stop also
        /// stops the app server client and closes the socket.
        /// </summary>
        public void stop()
        {
            work = false;
            send(CommandEnum.Exit, string.Empty);
            MainController.AppServerClient.stop();
            Dispose();
        }

        private void Dispose()
        {
            tcp.Close();
        }

        private void update(CommandEnum cmd, string data)
        {
            #region Логика команд
            try
            {
                switch (cmd)
                {
                    // The login reply is the character list; the flags tell the login, character
                    // selection and loading views to switch on their next update.
                    case CommandEnum.Login:
                        MainDataModel.CharacterList = JsonConvert.DeserializeObject<List<Character>>(data);
                        LoginUIViewLogic.NewStateIsSelectCharacter = true;
                        ViewGlobalController.SelectCharacterView.NeedUpdate = true;
                        ((LoadingUI)ViewGlobalController.LoadingView).LoadingState = MainController.State.SelectCharacterLoading;
                        break;
                    case CommandEnum.LoginBad:
                        LoginUIViewLogic.NewStateIsLoginFailed = true;
                        break;
                    case CommandEnum.RegOk:
                        MainController.AlertList.Add(new AlertData { Title = "Регистрация", Text = "Регистрация прошла успешно." });
                        RegistrationUIViewLogic.RegIsOk = true;
                        break;
                    case CommandEnum.RegBad:
                        MainController.AlertList.Add(new AlertData { Title = "Ошибка регистрации.", Text = "Данный логин уже используется." });
                        break;
                    case CommandEnum.CharBad:
                        CreateCharacterUIViewLogic.IsFailedCharacterCreate = true;
                        break;
                    case CommandEnum.GetMyContactList:
                        MainDataModel.MyContactsList = JsonConvert.DeserializeObject<List<Contact>>(data);
                        break;
                    case CommandEnum.Time:
                        ServerTime.SetResponse(JsonConvert.DeserializeObject<long>(data));
                        break;
                    case CommandEnum.Error:
                        MainController.AlertList.Add(new AlertData { Title = "Ошибка сервера", Text = JsonConvert.DeserializeObject<string>(data) });
                        break;
                    case CommandEnum.Version:
                        var serverVersion = JsonConvert.DeserializeObject<string>(data);
                        // Any difference from the client's own version marks it invalid and shows
                        // an alert whose button runs MainObjectScript.UpDate.
                        if (DataSource.ServerVersion != serverVersion)
                        {
                            MainController.IsValidVersion = false;
                            MainController.AlertList.Add(new AlertData { FirstButtonAction = MainObjectScript.UpDate, Title = "Устаревшая версия клиента", Text = "Необходимо обновить версию клиента до " + serverVersion + "." });
                        }
                        else
                        {
                            MainController.IsValidVersion = true;
                        }
                        break;
                    // Connect messages alternate on newConnect, which starts false: the first one
                    // stores the address and starts the app server client with it, the next one
                    // only stores the address, and the one after that starts the client again.
                    case CommandEnum.Connect:
                        if (newConnect)
                        {
                            AppServerIp = JsonConvert.DeserializeObject<string>(data);
                            newConnect = false;
                        }
                        else
                        {
                            AppServerIp = JsonConvert.DeserializeObject<string>(data);
                            MainController.AppServerClient.start(AppServerIp);
                            newConnect = true;
                        }
                        break;
                    case CommandEnum.Ping:
                        Debug.Log(JsonConvert.DeserializeObject<string>(data));
                        break;
                    // The server can end the session, in which case stop runs on the reader thread
                    // itself.
                    case CommandEnum.Exit:
                        stop();
                        break;
                    case CommandEnum.GetOnlineCount:
                        //ONLINE
                        MainDataModel.NewOnlineCount = JsonConvert.DeserializeObject<int>(data);
                        break;
                    case CommandEnum.SMS:
                        var chat = JsonConvert.DeserializeObject<ChatMessage>(data);
                        Debug.Log("login.sms." + chat.MessageType);
                        // Contact enter and exit notices go to the message list; every other type,
                        // listed here or not, becomes a server message alert.
                        switch (chat.MessageType)
                        {
                            case MessageEnum.ContactEnter:
                            case MessageEnum.ContactExit:
                                MainDataModel.MessageList.Add(chat);
                                break;
                            case MessageEnum.ForgotPassword:
                            case MessageEnum.CharExist:
                            case MessageEnum.PenaltyOrBonus:
                            default:
                                MainController.AlertList.Add(new AlertData { Title = "Сообщение сервера", Text = chat.Text });
                                break;
                        }

                        break;
                    default:
                        Debug.LogError("LOGIN: Нераспознанная команда: " + cmd.ToString());
                        break;
                }
            }
            catch (NotSupportedException notSupportedException)
            {
                // A NotSupportedException while handling a command is shown as an
                // unsupported-feature alert and ends the session.
                MainController.AlertList.Add(new AlertData { Title = "Ошибка!", Text = "Текущая версия клиента не поддерживает данную функцию." });
                Debug.LogError("Текущая версия клиента не поддерживает данную функцию. Ошибка: " + notSupportedException);
                stop();
            }
            catch (Exception ex)
            {
                // Any other failure is logged with its command and data, reported to the app
                // server as FeedBack with the server time, and then the client stops.
                var serverTime = DataSource.Source.GetServerTime(DateTime.Now).ToString("hh:mm:ss");
                MainController.AlertList.Add(new AlertData { Title = "Ошибка!", Text = "Неизвестная ошибка. Время ошибки (сообщите администратору время ошибки) " + serverTime });
                Debug.LogError("MainClientSwitch: " + ex);
                Debug.LogError("Error Cmand: " + cmd);
                Debug.LogError("Error data: " + data);
                MainObjectScript.ExceptionForLogString = "Client.stop.error:" + ex.ToString();
                MainController.AppServerClient.send(CommandEnum.FeedBack, serverTime + ":" + cmd + ":" + ex.ToString());
                stop();
            }
            #endregion
        }
    }
}
