/*
 * Runs a framed TCP connection to a game server and applies every server message to shared static
 * game state. start creates a TcpClient and a background thread running read. That thread keeps
 * calling connect until the socket is up; connect opens the stream and sends the login sequence
 * through autorisation. The thread then reads frames of one command byte, a four-byte length and a
 * UTF-16 JSON body, and passes each one to update, which writes into MainDataModel, MainController
 * and the view NeedUpdate flags. send starts one thread per message, and that thread writes the
 * same frame format while holding a static Mutex. stop clears work and closes the socket so the
 * reader loop ends. SetHangarStates and SetDockStates queue HangarState sequences on the dock
 * platforms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Newtonsoft.Json;
using UnityEngine;
using SqlAdapter;

namespace netAPP
{
    /// <summary>
    /// Primery class for Client connection
    /// </summary>
    public class AppServerClient
    {
        #region start

        /// <summary>
        /// Holds the "host:port" text given to start. connect splits it again on every connection
        /// attempt, so one value serves all reconnects until start is called again.
        /// </summary>
        private string _ip;
        /// <summary>
        /// Запускает соединение с сервером
        /// </summary>
        /// <param name="ip">Name/IP[:Port]</param>
        public void start(string ip)
        {
            // On a restart, the running reader is shut down before its fields are replaced.
            // Clearing work makes its catch treat the coming exception as expected. Closing tcp
            // unblocks its pending Read by making it throw. Join waits for that thread to exit, so
            // the old and new readers never use readBuffer or the streams at the same time.
            if (tcp != null)
            {
                work = false;
                tcp.Close();
                ThreadRead.Join();
            }
            _ip = ip;
            // The new TcpClient starts unconnected. Nothing connects it here: the reader thread's
            // inner loop calls connect until tcp.Connected is true.
            tcp = new TcpClient();
            work = true;
            ThreadRead = new System.Threading.Thread(read);
            ThreadRead.Start();
        }
        /// <summary>
        /// Reports tcp.Connected directly. It reads tcp without a null check, so start must have
        /// been called at least once before this property is used.
        /// </summary>
        public bool Connected
        {
            get
            {
                return tcp.Connected;
            }
        }
        #endregion

        #region connect
        /// <summary>
        /// Устанавливает соединение с сервером
        /// </summary>
        private void connect()
        {
            try
            {
                // The port part is required here: text without a colon leaves _server with one
                // element, so _server[1] throws IndexOutOfRangeException. A non-numeric port makes
                // Convert.ToInt32 throw FormatException. Both are caught below, logged, and
                // retried by read's loop one second later.
                string[] _server = _ip.Split(':');
                tcp.Connect(_server[0], Convert.ToInt32(_server[1]));
                // input and output are the same network stream. Reads happen only on the reader
                // thread, and writes happen on the threads started by send.
                input = tcp.GetStream();
                output = tcp.GetStream();
                // autorisation runs on the reader thread inside this try, so its pauses of about
                // 510 ms (10 + 250 + 250) delay the first read. An exception it throws is logged
                // by the catch below, but the socket is already connected, so read moves on to
                // reading frames.
                autorisation();
            }
            catch (Exception e)
            {
                Debug.LogError("Client.connect.error: " + e.Message);
                // Waits one second after each failed attempt. read's loop then calls connect again
                // while work is true and the socket is still not connected, so retries happen
                // about once per second until start or stop clears work.
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Certificate callback that accepts a server certificate only when SslPolicyErrors is
        /// None, meaning no name mismatch and no chain or availability error was reported.
        /// </summary>
        private static bool VerifyServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }
        #endregion

        #region read
        /// <summary>
        /// Читает сообщения переданные сервером
        /// </summary>
        private void read()
        {
            // The whole receive loop sits inside one try, so any exception ends this thread for
            // good. Only a later call to start creates a new reader.
            try
            {
                while (work)
                {
                    // Reconnects before each frame whenever the socket has dropped. The work check
                    // lets stop or start end this loop even while connection attempts keep
                    // failing.
                    while (work && !tcp.Connected)
                    {
                        connect();
                    }
                    // The first byte of each frame is cast straight to CommandEnum without a range
                    // check. A value that matches no case falls through to update's default
                    // branch, which only logs it.
                    input.Read(readBuffer, 0, 1);
                    CommandEnum cmd = (CommandEnum)readBuffer[0];
                    // The length header can arrive split across reads. For example, if the first
                    // Read returns 1 byte, the loop asks for 3 more at offset 1 and adds what it
                    // gets until the count reaches 4. A read of 0 bytes means the stream has ended
                    // and becomes EndOfStreamException.
                    int mustread = input.Read(readBuffer, 0, 4);
                    while (mustread != 4)
                    {
                        int headerread = input.Read(readBuffer, mustread, 4 - mustread);
                        if (headerread <= 0)
                        {
                            throw new EndOfStreamException();
                        }
                        mustread = mustread + headerread;
                    }
                    // BitConverter uses the machine's byte order, the same as
                    // BitConverter.GetBytes in _send. On a little-endian machine the bytes 0A 00
                    // 00 00 give 10, which is five UTF-16 characters of JSON.
                    int size = BitConverter.ToInt32(readBuffer, 0);

                    // The body is read into readBuffer from offset 0, overwriting the header
                    // bytes. A negative size, or one above the 10,000,000-byte buffer, makes Read
                    // throw ArgumentOutOfRangeException, which ends this thread through the catch.
                    int totalread = 0;
                    int currentread = size;
                    while (totalread != size)
                    {
                        // Each pass asks for exactly the bytes still missing. For example, with
                        // size 100 and 60 bytes already read, it requests 40 at offset 60, so the
                        // body never runs into the next frame.
                        currentread = size - totalread;
                        int bodyread = input.Read(readBuffer, totalread, currentread);
                        if (bodyread <= 0)
                        {
                            throw new EndOfStreamException();
                        }
                        totalread = totalread + bodyread;
                        if (totalread != size)
                        {
                            // The 10 ms pause happens only between partial reads. A body that
                            // arrives in one Read moves straight on to decoding.
                            Thread.Sleep(10);
                        }
                    }

                    // Encoding.Unicode is UTF-16 little-endian with two bytes per character, the
                    // same encoding _send uses. size is therefore a byte count, not a character
                    // count.
                    string data = Encoding.Unicode.GetString(readBuffer, 0, size);
                    // update runs on this reader thread, so every model change it makes happens
                    // off the thread that drives the views. It passes changes on by setting static
                    // fields and NeedUpdate flags rather than calling the views directly.
                    update(cmd, data);
                }
            }
            catch (Exception e)
            {
                // When work is already false, the exception comes from stop or start closing the
                // socket, and it is dropped silently. Any other failure is logged and the socket
                // is closed, after which no reader runs until start is called again.
                if (work)
                {
                    Debug.LogError("Client.read.error: " + e.Message);
                    tcp.Close();
                }
            }
        }
        #endregion

        #region send
        /// <summary>
        /// Returns at once: each message gets its own thread, so two calls are not guaranteed to
        /// reach the socket in call order. The mutex in _send only keeps the bytes of two frames
        /// from interleaving.
        /// </summary>
        internal void send(CommandEnum cmd, object data)
        {
            new Thread(_send).Start(new message(cmd, data));
        }

        private void _send(object parametr)
        {
            // The thread argument is always the message object built by send, carrying the command
            // and the payload that is not yet serialised.
            message cmdMessage = (message)parametr;
            try
            {
                // mtx is static, so it serialises writes from every instance of this class. It is
                // held across the command byte, length and body so that one frame is written
                // contiguously and matches the layout read expects.
                mtx.WaitOne();
                output.WriteByte((byte)cmdMessage.cmd);
                // The payload is turned into JSON here, on the sending thread. A plain string
                // becomes a quoted JSON string, the same form update expects when it calls
                // DeserializeObject<string>.
                string dataJson = JsonConvert.SerializeObject(cmdMessage.data);
                // writeBuffer is an instance field replaced on every send. It is assigned and
                // written only while the mutex is held, so a concurrent send cannot swap it in the
                // middle of a frame.
                writeBuffer = Encoding.Unicode.GetBytes(dataJson);
                // Длина сообщения.
                output.Write(BitConverter.GetBytes(writeBuffer.Length), 0, 4);
                // Сообщение.
                output.Write(writeBuffer, 0, writeBuffer.Length);
                // Flush runs before the mutex is released, so the whole frame is handed to the
                // stream before another sender can start its own frame.
                output.Flush();
            }
            catch (Exception e)
            {
                // Send failures are not passed to Debug.Log and do not close the connection. The
                // exception text goes into MainObjectScript.ExceptionForLogString, and a dead
                // socket is left for the reader loop to detect.
                MainObjectScript.ExceptionForLogString = "Client.send.error:" + e.ToString();
            }
            finally
            {
                mtx.ReleaseMutex();
            }
        }
        #endregion

        #region autorisation
        /// <summary>
        /// Отправляет версию клиента, запрос времени, логин и выбранного персонажа
        /// </summary>
        public void autorisation()
        {
            // The client version goes first. The server's Version reply is handled in update,
            // which compares it with DataSource.ServerVersion and sets
            // MainController.IsValidVersion.
            send(CommandEnum.Version, DataSource.ServerVersion);
            Thread.Sleep(10);
            // The time request's answer comes back as the Time command, which update passes to
            // ServerTime.SetResponse.
            ServerTime.SendRequest();
            // Because each send runs on its own thread, these pauses are what make the version and
            // time request likely to reach the socket before the login and character selection.
            Thread.Sleep(250);
            // Login is skipped only when Name equals the empty string. A null Name passes this
            // test and is sent.
            if (MainDataModel.Login.Name != string.Empty)
            {
                send(CommandEnum.Login, MainDataModel.Login);
            }
            Thread.Sleep(250);
            // A value of -1 means no character is selected, and only the error is logged. An index
            // past the end of CharacterList throws ArgumentOutOfRangeException, which reaches
            // connect's catch.
            if (SelectCharacterUIViewLogic.SelectedCharacterNumber > -1)
            {
                send(CommandEnum.CharSelection, MainDataModel.CharacterList[SelectCharacterUIViewLogic.SelectedCharacterNumber].Name);
            }
            else
            {
                Debug.LogError("ОШИБКА ВЫБОРА ПЕРСОНАЖА.");
            }
        }
        #endregion

        #region stop
        /// <summary>
        /// Останавливает соединение с сервером
        /// </summary>
        public void stop()
        {
            // work is cleared before the socket closes so that the reader's catch sees the
            // resulting exception as expected. When stop is called from update itself, the loop
            // condition simply ends the thread after update returns.
            work = false;
            Dispose();
        }

        private void Dispose()
        {
            // Closes only the TcpClient, which also closes the stream obtained from GetStream.
            // This is a private helper; the class does not implement IDisposable.
            tcp.Close();
        }
        #endregion

        /// <summary>
        /// Shared by every instance and held by _send around each whole frame.
        /// </summary>
        public static Mutex mtx = new Mutex();
        /// <summary>
        /// Отвечает за переключение событий отправляемых с сервера
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="data"></param>
        private void update(CommandEnum cmd, string data)
        {
            // Each case deserialises data into the type that command expects. A JSON mismatch, or
            // a null reached through the shared model, throws into the catches at the end, and
            // both of those stop the client.
            try
            {
                switch (cmd)
                {
                    case CommandEnum.CharSelection:
                        #region CharSelection
                        // CurrentCharacter and Wallet are replaced on every CharSelection reply.
                        // PlayerShip is created only when it is still null, so later replies keep
                        // the existing ship object.
                        MainDataModel.CurrentCharacter = JsonConvert.DeserializeObject<Character>(data);
                        MainDataModel.Wallet = MainDataModel.CurrentCharacter.Wallet;
                        if (MainDataModel.PlayerShip == null)
                        {
                            MainDataModel.PlayerShip = new ShipBasic(MainDataModel.CurrentCharacter.CurrentShip, MainDataModel.CurrentCharacter);
                            ViewGlobalController.EquipmentView.NeedUpdate = true;
                            MainObjectScript.CreatePlayerShip = true;
                            if (MainController.Route.Count > 0)
                            {
                                // Rebuilds the stored route toward its last entry, so a route
                                // planned before the ship existed is recomputed against the new
                                // state. An empty route is left alone.
                                MainController.Route = PathFinderHelper.GetNewRoute(MainController.Route[MainController.Route.Count - 1]);
                            }
                        }

                        // Branches on where the character is. In a station, the location reload is
                        // flagged, the player's own platform gets the AfterLogin sequence, and the
                        // three hangar numbers are set from PlayerShip. In space, only the instant
                        // platform-position state is queued.
                        if (MainDataModel.CurrentCharacter.InStation)
                        {
                            MainObjectScript.ReloadLocation = true;
                            SetHangarStates(ref MainObjectScript.YourDockPlatform, DockUpdateType.AfterLogin, true);
                            UpdateHangarText(MainDataModel.PlayerShip.HangarNumber);
                        }
                        else
                        {
                            MainObjectScript.YourDockPlatform.AddStateToList(HangarState.InstPlatformPositionN);
                        }
                        #endregion
                        break;
                    case CommandEnum.Credits:
                        // The server value replaces the wallet outright; nothing is added to or
                        // subtracted from the old amount.
                        MainDataModel.Wallet = JsonConvert.DeserializeObject<int>(data);
                        break;
                    case CommandEnum.AddChar:
                        var player = JsonConvert.DeserializeObject<Character>(data);
                        Debug.Log(player.Name);
                        // Every AddChar appends a ship built from the character's current ship.
                        // There is no duplicate check, so a repeated message adds a second entry.
                        MainDataModel.Ships.Add(new ShipBasic(player.CurrentShip, player));
                        break;
                    case CommandEnum.UpdateStandingWithChar:
                        #region UpdateStandingWithChar
                        // Expects exactly three strings: character name, ship name and standing.
                        // Other counts, a ship not found, or non-numeric standing text are all
                        // ignored. For example, ["c","s","15"] sets StandingForPlayer to 15 on the
                        // ship of character "c" named "s".
                        var standing = JsonConvert.DeserializeObject<List<string>>(data);
                        if (standing.Count == 3)
                        {
                            var charShip = MainDataModel.Ships.FirstOrDefault(item => item.CharacterName == standing[0] && item.ShipName == standing[1]);
                            int standingOut = 0;
                            if (charShip != null && int.TryParse(standing[2], out standingOut))
                            {
                                charShip.StandingForPlayer = standingOut;
                            }
                        }
                        #endregion
                        break;
                    case CommandEnum.DelChar:
                        #region DelChar
                        Debug.Log("del char");
                        string characterName = JsonConvert.DeserializeObject<string>(data);
                        // Only the first ship with that character name is touched. It stays in
                        // Ships with "#remove_#" appended to its name, so later lookups by the
                        // plain name no longer find it.
                        var delShip = MainDataModel.Ships.FirstOrDefault(item => item.CharacterName == characterName);
                        if (delShip != null)
                        {
                            delShip.CharacterName += "#remove_#";
                        }
                        #endregion
                        break;
                    case CommandEnum.Resurrection:
                        #region Resurrection
                        // The value is in ticks. A negative value is copied into
                        // LifeSavingTimerPlus unchanged. Otherwise the seconds left are (value −
                        // current ticks) / 10,000,000. For example, a value 50,000,000 ticks ahead
                        // of MainController.GetCurrentTimeTicks gives 5.
                        LifeSavingUIViewLogic.TimeOfLifeSaving = JsonConvert.DeserializeObject<long>(data);
                        Debug.Log("Resurrection" + LifeSavingUIViewLogic.TimeOfLifeSaving);
                        if (LifeSavingUIViewLogic.TimeOfLifeSaving < 0)
                        {
                            LifeSavingUIViewLogic.LifeSavingTimerPlus = (int)LifeSavingUIViewLogic.TimeOfLifeSaving;
                        }
                        else
                        {
                            LifeSavingUIViewLogic.LifeSavingTimerPlus = (int)((LifeSavingUIViewLogic.TimeOfLifeSaving - MainController.GetCurrentTimeTicks()) / TimeSpan.TicksPerSecond);
                        }
                        #endregion
                        break;
                    case CommandEnum.GetRating:
                        #region GetRating
                        MainDataModel.RatingList = JsonConvert.DeserializeObject<List<Rating>>(data);
                        #endregion
                        break;
                    case CommandEnum.FeedBack:
                        #region FeedBack
                        MainDataModel.VotingList = JsonConvert.DeserializeObject<List<Feedback>>(data);
                        #endregion
                        break;
                    case CommandEnum.GetCharacterShipsOnStation:
                        #region GetCharacterShipsOnStation
                        var shipsData = JsonConvert.DeserializeObject<List<Ship>>(data);
                        // The station ship list is rebuilt from scratch. Each Ship is wrapped with
                        // a Character that holds only its name, because the payload carries ships,
                        // not full characters.
                        MainDataModel.ShipsOnStation = new List<ShipBasic>();
                        // This handler is one of nine that advance the loading view's counter. The
                        // others are GetMySkills, GetMyLearningSkills, GetMyProductionSchemes,
                        // GetUserProductionOnLines, StationGetInformation, StationGetStock,
                        // GetHangarAroundShips, and DockOk for the player's own ship.
                        foreach (var ship1 in shipsData)
                        {
                            MainDataModel.ShipsOnStation.Add(new ShipBasic(ship1, new Character { Name = ship1.CharacterName }));
                        }
                        ((LoadingUI)ViewGlobalController.LoadingView).LoadingState++;
                        #endregion
                        break;
                    case CommandEnum.GetContactList:
                        #region GetContactList
                        MainDataModel.Contacts = JsonConvert.DeserializeObject<List<Contact>>(data);
                        #endregion
                        break;
                    case CommandEnum.AddToMyContactList:
                        #region AddToMyContactList
                        var contactOnline = JsonConvert.DeserializeObject<MyContacts>(data);
                        // Despite the command name, nothing is added here. An existing entry whose
                        // CharacterName equals the payload's ContactName is marked online, and a
                        // missing one is only logged.
                        var contactInList = MainDataModel.MyContactsList.FirstOrDefault(c => c.CharacterName == contactOnline.ContactName);
                        if (contactInList != null)
                        {
                            contactInList.IsOnline = true;
                        }
                        else
                        {
                            Debug.LogError("contact not found on contact list");
                        }

                        #endregion
                        break;

                    case CommandEnum.GetMySkills:
                        #region GetMySkills
                        // Skill lists replace the stored lists wholesale, and each reply also
                        // advances the loading counter once.
                        MainDataModel.UserSkills = JsonConvert.DeserializeObject<List<UserSkill>>(data);
                        ((LoadingUI)ViewGlobalController.LoadingView).LoadingState++;
                        #endregion
                        break;
                    case CommandEnum.GetMyLearningSkills:
                        #region GetMyLearningSkills
                        MainDataModel.CurrentLearningUserSkills = JsonConvert.DeserializeObject<List<LearningSkill>>(data);
                        ((LoadingUI)ViewGlobalController.LoadingView).LoadingState++;
                        #endregion
                        break;
                    case CommandEnum.GetMyProductionSchemes:
                        #region GetMyProductionSchemes
                        MainDataModel.UserProductionSchemes = JsonConvert.DeserializeObject<List<UserProductionScheme>>(data);
                        ((LoadingUI)ViewGlobalController.LoadingView).LoadingState++;
                        #endregion
                        break;
                    case CommandEnum.GetUserProductionOnLines:
                        #region GetUserProductionOnLines
                        MainDataModel.UserCurrentProduction = JsonConvert.DeserializeObject<List<CurrentProduction>>(data);
                        ((LoadingUI)ViewGlobalController.LoadingView).LoadingState++;
                        #endregion
                        break;
                    case CommandEnum.GetCurrentStationProductionLines:
                        #region GetCurrentStationProductionLines
                        // Stores a single ProductionLine, not a list, unlike the neighbouring
                        // production handlers.
                        MainDataModel.CurrentStationSelectedLinesByType = JsonConvert.DeserializeObject<ProductionLine>(data);
                        #endregion
                        break;
                    case CommandEnum.Time:
                        #region Time
                        // The answer to the ServerTime.SendRequest call made in autorisation.
                        ServerTime.SetResponse(JsonConvert.DeserializeObject<long>(data));
                        #endregion
                        break;
                    case CommandEnum.Error:
                        #region Error
                        // Server error text becomes a user alert. The connection stays open.
                        MainController.AlertList.Add(new AlertData { Title = "Ошибка сервера", Text = JsonConvert.DeserializeObject<string>(data) });
                        #endregion
                        break;
                    case CommandEnum.Version:
                        #region Version
                        string serverVersion = JsonConvert.DeserializeObject<string>(data);
                        // The reply is compared with the version sent in autorisation. On a
                        // mismatch IsValidVersion becomes false and an alert is queued whose first
                        // button runs MainObjectScript.Exit. A match sets it back to true.
                        if (DataSource.ServerVersion != serverVersion)
                        {
                            MainController.IsValidVersion = false;
                            MainController.AlertList.Add(new AlertData { Title = "Устаревшая версия клиента", Text = "Необходимо обновить версию клиента до " + serverVersion + ".", FirstButtonAction = MainObjectScript.Exit });
                        }
                        else
                        {
                            MainController.IsValidVersion = true;
                        }
                        #endregion
                        break;
                    case CommandEnum.Ping:
                        Debug.Log(JsonConvert.DeserializeObject<string>(data));
                        break;
                    case CommandEnum.Exit:
                        Debug.Log(";");
                        // stop runs on this reader thread. After update returns, the outer while
                        // (work) check fails and the thread ends without reaching the catch.
                        stop();
                        break;
                    case CommandEnum.Move:
                        #region Move
                        // A non-null PlayerShip whose character matches newDest gets the
                        // destination and ends the case. With PlayerShip present, a null newDest
                        // is logged and ends the case. When PlayerShip is null, a null newDest
                        // falls through to the lookup below and is logged as a missing ship.
                        var newDest = JsonConvert.DeserializeObject<SetNewDest>(data);
                        if (MainDataModel.PlayerShip != null)
                        {
                            if (newDest == null)
                            {
                                Debug.LogError("dest null");
                                break;
                            }
                            if (MainDataModel.PlayerShip.CharacterName == newDest.Character)
                            {
                                MainDataModel.PlayerShip.Move.NewDest = newDest;
                                break;
                            }
                        }
                        // Other ships are matched on both character name and ship name; a ship not
                        // in Ships only produces a log line.
                        var movingShip = newDest == null ? null : MainDataModel.Ships.FirstOrDefault(item => item.CharacterName == newDest.Character && item.ShipName == newDest.ShipName);
                        if (movingShip != null)
                        {
                            movingShip.Move.NewDest = newDest;
                            // Only a ship that is already warping has its warp state reset to
                            // Jump4_NewJump. A ship that is not warping just stores the new
                            // destination.
                            if (movingShip.Move.IsWarping)
                            {
                                movingShip.Move.IsWarping = true;
                                movingShip.Move.WarpingState = WarpingState.Jump4_NewJump;
                            }
                        }
                        else
                        {
                            if (newDest == null)
                            {
                                Debug.LogError("BOT_MOVE_SHIP_NULL.newDest move bot = null");
                                break;
                            }
                            Debug.LogError("BOT_MOVE_SHIP_NULL (" + newDest.Character + ")");
                        }
                        #endregion
                        break;
                    case CommandEnum.JumpS:
                        #region JumpS
                        // The payload is [character, ship]. JumpS, Jump and JumpExit share this
                        // shape and differ only in the warp state they set for the player's own
                        // ship: Jump4_NewJump, Jump1_Start and Jump7_StartExit. Other ships only
                        // get IsWarping set.
                        var jumpSNames = JsonConvert.DeserializeObject<List<string>>(data);
                        if (MainDataModel.CurrentCharacter.Name == jumpSNames[0])
                        {
                            MainDataModel.PlayerShip.Move.NewDest.IsWarping = true;
                            MainDataModel.PlayerShip.Move.WarpingState = WarpingState.Jump4_NewJump;
                        }
                        else
                        {
                            var jumpingShip = MainDataModel.Ships.FirstOrDefault(item => item.CharacterName == jumpSNames[0] && item.ShipName == jumpSNames[1]);
                            if (jumpingShip != null)
                            {
                                jumpingShip.Move.IsWarping = true;
                            }
                        }
                        // Only JumpS rebuilds the route toward its last entry, after the warp
                        // flags are set.
                        if (MainController.Route.Count > 0)
                        {
                            MainController.Route = PathFinderHelper.GetNewRoute(MainController.Route[MainController.Route.Count - 1]);
                        }
                        #endregion
                        break;
                    case CommandEnum.Jump:
                        #region Jump
                        var jumpNames = JsonConvert.DeserializeObject<List<string>>(data);
                        // Own ship is recognised by comparing the current character's name with
                        // the first payload element. The ship name is not checked in this branch.
                        if (MainDataModel.CurrentCharacter.Name == jumpNames[0])
                        {
                            MainDataModel.PlayerShip.Move.NewDest.IsWarping = true;
                            MainDataModel.PlayerShip.Move.WarpingState = WarpingState.Jump1_Start;
                        }
                        else
                        {
                            var jumpingShip = MainDataModel.Ships.FirstOrDefault(item => item.CharacterName == jumpNames[0] && item.ShipName == jumpNames[1]);
                            if (jumpingShip != null)
                            {
                                jumpingShip.Move.IsWarping = true;
                            }
                        }
                        #endregion
                        break;
                    case CommandEnum.JumpExit:
                        #region JumpExit
                        var jumpExitNames = JsonConvert.DeserializeObject<List<string>>(data);
                        if (MainDataModel.CurrentCharacter.Name == jumpExitNames[0])
                        {
                            MainDataModel.PlayerShip.Move.NewDest.IsWarping = true;
                            MainDataModel.PlayerShip.Move.WarpingState = WarpingState.Jump7_StartExit;
                        }
                        else
                        {
                            var jumpingShip = MainDataModel.Ships.FirstOrDefault(item => item.CharacterName == jumpExitNames[0] && item.ShipName == jumpExitNames[1]);
                            if (jumpingShip != null)
                            {
                                jumpingShip.Move.IsWarping = true;
                            }
                        }
                        #endregion
                        break;
                    case CommandEnum.ChangeInstanse:
                        #region ChangeInstanse
                        Debug.Log("ChangeInstanse");
                        // The character must already exist. Only the instance, system and X/Y
                        // fields are copied. The whole payload goes to NeedLoadLocation, and the
                        // reset flag asks the player controller to rebuild the instance.
                        var instanseData = JsonConvert.DeserializeObject<Character>(data);
                        if (MainDataModel.CurrentCharacter == null)
                        {
                            Debug.LogError("MainDataModel.CurrentCharacter == null");
                            break;
                        }
                        MainDataModel.CurrentCharacter.InstanceID = instanseData.InstanceID;
                        MainDataModel.CurrentCharacter.SystemID = instanseData.SystemID;
                        MainDataModel.CurrentCharacter.X = instanseData.X;
                        MainDataModel.CurrentCharacter.Y = instanseData.Y;
                        MainDataModel.NeedLoadLocation = instanseData;
                        MainPlayerController.NeedResetInstans = true;
                        #endregion
                        break;
                    case CommandEnum.DockOk:
                        #region DockOk
                        // Wrecks are cleared for every DockOk, whether or not the docking ship is
                        // the player's.
                        MainPlayerController.WreckClear();
                        var dockData = JsonConvert.DeserializeObject<Character>(data);
                        // For the player's ship the position is updated and sent back with
                        // CourseXY, the game state switches to on-station, the hangar number is
                        // taken from the payload's ship, and the Dock sequence is queued on the
                        // own platform.
                        if (dockData.Name == MainDataModel.CurrentCharacter.Name)
                        {
                            MainDataModel.CurrentCharacter.InStation = dockData.InStation;
                            MainDataModel.CurrentCharacter.X = dockData.X;
                            MainDataModel.CurrentCharacter.Y = dockData.Y;
                            send(CommandEnum.CourseXY, MainDataModel.CurrentCharacter);
                            MainController.GameState = GameStateEnum.GameOnStation;
                            MainDataModel.PlayerShip.HangarNumber = dockData.CurrentShip.HangarNumber;

                            SetHangarStates(ref MainObjectScript.YourDockPlatform, DockUpdateType.Dock, true);
                            UpdateHangarText(MainDataModel.PlayerShip.HangarNumber);
                            ((LoadingUI)ViewGlobalController.LoadingView).LoadingState++;
                        }
                        else
                        {
                            // For another character, the first matching ship gets the "#remove_#"
                            // suffix and a system chat notice is added. A platform animates only
                            // for an adjacent hangar: with the player in hangar 5, a dock into 4
                            // drives the left platform and a dock into 6 the right.
                            var dockShip = MainDataModel.Ships.FirstOrDefault(item => item.CharacterName == dockData.Name);
                            if (dockShip != null)
                            {
                                dockShip.CharacterName += "#remove_#";
                                MainDataModel.MessageList.Add(new ChatMessage
                                {
                                    Character = dockData.Name,
                                    ChatId = "SystemNotification",
                                    MessageIsReaded = false,
                                    Text = dockData.Name + " входит в док.",
                                });
                                if (dockShip.HangarNumber == MainDataModel.PlayerShip.HangarNumber - 1)
                                {
                                    SetHangarStates(ref MainObjectScript.LeftDockPlatform, DockUpdateType.Dock);
                                }
                                else if (dockShip.HangarNumber == MainDataModel.PlayerShip.HangarNumber + 1)
                                {
                                    SetHangarStates(ref MainObjectScript.RightDockPlatform, DockUpdateType.Dock);
                                }
                            }
                        }
                        #endregion
                        break;
                    case CommandEnum.DockBad:
                        #region DockBad
                        // A refused dock is only logged as its MessageEnum name; no state changes.
                        Debug.Log(JsonConvert.DeserializeObject<MessageEnum>(data).ToString());
                        Debug.Log("ВОЗМОЖНЫ ОШИБКИ С ПОТОКАМИ");
                        #endregion
                        break;
                    case CommandEnum.MainShipValue:
                        #region MainShipValue Основные характеристики твоего коробля (хп-щит-броня-емкость). (для своего корабля)
                        // Values for the player's own ship are ignored while PlayerShip is null.
                        // The equipment view is refreshed only while the character is in a
                        // station.
                        if (MainDataModel.PlayerShip != null)
                        {
                            MainDataModel.PlayerShip.ShipCurrentValues = JsonConvert.DeserializeObject<ShipCurrentValues>(data);
                            if (MainDataModel.CurrentCharacter.InStation)
                            {
                                ViewGlobalController.EquipmentView.NeedUpdate = true;
                            }
                        }
                        else
                        {
                            Debug.Log("MainShipValue:MainDataModel.PlayerShip == null");
                        }
                        #endregion
                        break;
                    case CommandEnum.ОtherShipValue:
                        #region ОtherShipValue Основные характеристики чужого  коробля (хп-щит-броня-емкость). (для чужого корабля)
                        // Values are matched to a known ship by both ship name and character name;
                        // values for ships not in Ships are dropped.
                        var value = JsonConvert.DeserializeObject<ShipCurrentValues>(data);
                        var currentShip = MainDataModel.Ships.FirstOrDefault(item =>
                                    item.ShipName == value.ShipName &&
                                    item.CharacterName == value.CharacterName);
                        if (currentShip != null)
                        {
                            currentShip.ShipCurrentValues = value;
                        }
                        #endregion
                        break;

                    case CommandEnum.MainShipEquipment:
                        #region MainShipEquipment значения текущего оборудования твоего корабля(для модулей всегда, итоговой информации о таблице это касается, когда твой корабль)
                        // The new module list replaces PlayerShip's equipment. Cabin and cargo
                        // presence are then compared with the last known flags. For example,
                        // gaining the first cargo module changes GetMaxCargoSpace from 0 to above
                        // 0, which refreshes the ship/cargo tab and stores the new flags.
                        MainDataModel.PlayerShip.UserShipEquipment = JsonConvert.DeserializeObject<List<ShipEquipment>>(data);
                        bool tempWithCabin = StaticValues.GetTotalCountOfCabin(MainDataModel.PlayerShip.UserShipEquipment) > 0;
                        bool tempWithCargo = StaticValues.GetMaxCargoSpace(MainDataModel.PlayerShip.UserShipEquipment) > 0;
                        if (tempWithCabin != MainDataModel.LastEquipmentWithCabin || tempWithCargo != MainDataModel.LastEquipmentWithCargo)
                        {
                            ViewGlobalController.ShipAndCargoTabControllerView.NeedUpdate = true;
                            MainDataModel.LastEquipmentWithCabin = tempWithCabin;
                            MainDataModel.LastEquipmentWithCargo = tempWithCargo;
                        }

                        // In a station, the equipment and in-space views refresh; in space, the
                        // function panel refreshes instead.
                        if (MainDataModel.CurrentCharacter.InStation)
                        {
                            ViewGlobalController.EquipmentView.NeedUpdate = true;
                            ViewGlobalController.InSpaceView.NeedUpdate = true;
                        }
                        else
                        {
                            ViewGlobalController.FunctionPanelView.NeedUpdate = true;
                        }

                        #endregion
                        break;
                    case CommandEnum.ОtherShipEquipment:
                        #region ОtherShipEquipment значения текущего оборудования чужого корабля.
                        //никаких проверок подключения к модулям так как это только чужие корабли
                        var info = JsonConvert.DeserializeObject<ModulesWithTarget>(data);

                        // Only slots found on both sides are patched, and only their active flag,
                        // last update and target. Slots in the payload that the local ship lacks
                        // are skipped.
                        var otherShip = MainDataModel.Ships.FirstOrDefault(item => item.ShipName == info.ShipName && item.CharacterName == info.CharacterName);
                        if (otherShip != null)
                        {
                            foreach (var currentSlot in info.SlotsForUpdate)
                            {
                                var slotForUpdate = otherShip.UserShipEquipment.FirstOrDefault(item => item.SlotId == currentSlot.SlotId);
                                if (slotForUpdate != null)
                                {
                                    slotForUpdate.IsActiveNow = currentSlot.IsActiveNow;
                                    slotForUpdate.LastUpdate = currentSlot.LastUpdate;
                                    slotForUpdate.Target = currentSlot.Target;
                                }
                            }
                        }
                        #endregion
                        break;
                    case CommandEnum.GetCargo:
                        #region GetCargo
                        // The payload's items are copied into a new list, so CurrentCargo is a new
                        // list instance after every GetCargo.
                        var dataGetCargo = JsonConvert.DeserializeObject<List<CommonItem>>(data);
                        MainDataModel.CurrentCargo = new List<CommonItem>();
                        for (int i = 0; i < dataGetCargo.Count; i++)
                        {
                            MainDataModel.CurrentCargo.Add(dataGetCargo[i]);
                        }
                        ViewGlobalController.CargoView.NeedUpdate = true;
                        ViewGlobalController.CargoAndWreckView.NeedUpdate = true;
                        #endregion
                        break;
                    case CommandEnum.GetCurrentShip:
                        #region GetCurrentShip
                        // UpdateShip recalculates the existing PlayerShip from this Ship, or only
                        // logs if there is no player ship yet.
                        UpdateShip(JsonConvert.DeserializeObject<Ship>(data));
                        #endregion
                        break;
                    case CommandEnum.TargetOn:
                        #region TargetOn начало захвата цели
                        var targetData = JsonConvert.DeserializeObject<Target>(data);
                        // Only targets already present in PlayerTargets are updated; unknown
                        // target numbers are ignored. The start time is the local clock's ticks,
                        // while the finish time comes from the server.
                        var target = MainDataModel.PlayerTargets.FirstOrDefault(item => item.TargetNumber == targetData.TargetNumber);
                        if (target != null)
                        {
                            target.TargetingStartTime = DateTime.Now.Ticks;
                            target.TargetingFinishTime = targetData.TargetingFinishTime;
                            target.TargetState = targetData.TargetState;
                            TargetUI.NeedUpdateTargetNumber = targetData.TargetNumber;
                            TargetUI.NeedUpdateTarget = true;
                        }
                        #endregion
                        break;
                    case CommandEnum.TargetOff:
                        #region TargetOff
                        var targetOffData = JsonConvert.DeserializeObject<Target>(data);
                        var targetOff = MainDataModel.PlayerTargets.FirstOrDefault(item => item.TargetNumber == targetOffData.TargetNumber);
                        if (targetOff != null)
                        {
                            // The target is removed from the list, and its number is handed to
                            // TargetUI so that one slot is redrawn.
                            MainDataModel.PlayerTargets.Remove(targetOff);
                            TargetUI.NeedUpdateTargetNumber = targetOff.TargetNumber;
                            TargetUI.NeedUpdateTarget = true;
                        }
                        #endregion
                        break;

                    case CommandEnum.UnDockOk:
                        #region UnDockOk запрос на андок
                        var unDockData = JsonConvert.DeserializeObject<Character>(data);
                        // The own-ship branch needs both a matching name and a known
                        // CurrentStation. A message for the player while CurrentStation is null
                        // goes to the else branch and is added to Ships as if it were another
                        // ship.
                        if (unDockData.Name == MainDataModel.CurrentCharacter.Name && MainDataModel.CurrentStation != null)
                        {
                            // A fresh PlayerShip is built from the payload's ship. Its in-station
                            // flag and X/Y position are taken from the payload character, with X/Y
                            // cast from the character's values to float.
                            MainDataModel.PlayerShip = new ShipBasic(unDockData.CurrentShip, unDockData);
                            ViewGlobalController.EquipmentView.NeedUpdate = true;
                            MainObjectScript.CreatePlayerShip = true;
                            Debug.Log("update ship");

                            //Для отображения космопорта.
                            var ShipForView = MainDataModel.Ships.FirstOrDefault(item => item.CharacterName == unDockData.Name);

                            MainDataModel.CurrentCharacter.InStation = unDockData.InStation;
                            MainDataModel.PlayerShip.InStation = MainDataModel.CurrentCharacter.InStation;
                            MainObjectScript.IsUndocking = true;
                            MainDataModel.PlayerShip.CurrentX = (float)unDockData.X;
                            MainDataModel.PlayerShip.CurrentY = (float)unDockData.Y;
                        }
                        else
                        {
                            // Another character's ship joins Ships with a chat notice. An adjacent
                            // hangar, at the player's hangar number −1 or +1, gets the Undock
                            // sequence on the left or right platform.
                            MainDataModel.Ships.Add(new ShipBasic(unDockData.CurrentShip, unDockData));
                            MainDataModel.MessageList.Add(new ChatMessage
                            {
                                Character = unDockData.Name,
                                ChatId = "SystemNotification",
                                MessageIsReaded = false,
                                Text = unDockData.Name + " выходит из дока.",
                            });
                            if (unDockData.CurrentShip.HangarNumber == MainDataModel.PlayerShip.HangarNumber - 1)
                            {
                                Debug.Log("андок корабля левее");
                                SetHangarStates(ref MainObjectScript.LeftDockPlatform, DockUpdateType.Undock);
                            }
                            else if (unDockData.CurrentShip.HangarNumber == MainDataModel.PlayerShip.HangarNumber + 1)
                            {
                                Debug.Log("андок корабля правее");
                                SetHangarStates(ref MainObjectScript.RightDockPlatform, DockUpdateType.Undock);
                            }
                        }
                        #endregion
                        break;
                    case CommandEnum.UnDockBad:
                        #region UnDockBad
                        // The list of failed undock checks is stored for the undock check view,
                        // which is flagged to redraw.
                        UndockCheckUIViewLogic.UndockCheckList = JsonConvert.DeserializeObject<List<UndockCheck>>(data);
                        ViewGlobalController.UndockCheckView.NeedUpdate = true;
                        #endregion
                        break;
                    case CommandEnum.StationGetInformation:
                        #region StationGetInformation
                        // Advances the loading counter by 1, and by 2 more when the character is
                        // not in a station, so out of station this message counts 3 steps in
                        // total.
                        MainDataModel.CurrentStation = JsonConvert.DeserializeObject<Station>(data);
                        ViewGlobalController.TerminalTabControllerView.NeedUpdate = true;
                        ((LoadingUI)ViewGlobalController.LoadingView).LoadingState++;
                        if (!MainDataModel.CurrentCharacter.InStation)
                        {
                            ((LoadingUI)ViewGlobalController.LoadingView).LoadingState += 2;
                        }
                        #endregion
                        break;
                    case CommandEnum.StationGetStock:
                        #region StationGetStock
                        var dataStationGetStock = JsonConvert.DeserializeObject<List<CommonItem>>(data);
                        // Station storage is rebuilt as a new list, and the dock containers, the
                        // storage view and the loading counter are updated.
                        MainDataModel.CurrentStationStorage = new List<CommonItem>();
                        for (int i = 0; i < dataStationGetStock.Count; i++)
                        {
                            MainDataModel.CurrentStationStorage.Add(dataStationGetStock[i]);
                        }
                        MainObjectScript.IsNeedDockContainersUpdate = true;
                        ViewGlobalController.StorageView.NeedUpdate = true;
                        ((LoadingUI)ViewGlobalController.LoadingView).LoadingState++;
                        #endregion
                        break;
                    case CommandEnum.ShipChange:
                        #region ShipChange
                        var newCurrentShip = JsonConvert.DeserializeObject<Ship>(data);
                        // The player's own change is recognised by matching both character name
                        // and hangar number with PlayerShip. Changes in adjacent hangars animate
                        // the left or right platform, and changes in any other hangar are ignored.
                        if (MainDataModel.PlayerShip.CharacterName == newCurrentShip.CharacterName && MainDataModel.PlayerShip.HangarNumber == newCurrentShip.HangarNumber)
                        {
                            UpdateShip(newCurrentShip);
                            SetHangarStates(ref MainObjectScript.YourDockPlatform, DockUpdateType.ShipChange, true);
                        }
                        else if (newCurrentShip.HangarNumber == MainDataModel.PlayerShip.HangarNumber - 1)
                        {
                            Debug.Log("смена корабля левее");
                            SetHangarStates(ref MainObjectScript.LeftDockPlatform, DockUpdateType.ShipChange);
                        }
                        else if (newCurrentShip.HangarNumber == MainDataModel.PlayerShip.HangarNumber + 1)
                        {
                            Debug.Log("смена корабля правее");
                            SetHangarStates(ref MainObjectScript.RightDockPlatform, DockUpdateType.ShipChange);
                        }
                        #endregion
                        break;
                    case CommandEnum.HangarShipGet:
                        #region HangarShipGet
                        MainDataModel.CurrentHangar = JsonConvert.DeserializeObject<List<Ship>>(data);
                        // The first hangar ship with InstanceID 0 and SystemID 0 becomes
                        // PlayerShip, paired with the current character. If none matches,
                        // PlayerShip is left as it was.
                        var pship = MainDataModel.CurrentHangar.Where(b => b.InstanceID == 0 && b.SystemID == 0).FirstOrDefault();
                        if (pship != null)
                        {
                            MainDataModel.PlayerShip = new ShipBasic(pship, MainDataModel.CurrentCharacter);
                        }
                        ViewGlobalController.HangarView.NeedUpdate = true;
                        #endregion
                        break;
                    case CommandEnum.GetHangarAroundShips:
                        #region GetHangarAroundShips
                        // Each stored ship in the hangar next to the player's gets the AfterLogin
                        // sequence on the left or right platform. A null list skips the loop but
                        // still advances the loading counter.
                        MainDataModel.ShipsOnAroundDock = JsonConvert.DeserializeObject<List<Ship>>(data);
                        if (MainDataModel.ShipsOnAroundDock != null)
                        {
                            for (int i = 0; i < MainDataModel.ShipsOnAroundDock.Count; i++)
                            {
                                if (MainDataModel.ShipsOnAroundDock[i].HangarNumber == MainDataModel.PlayerShip.HangarNumber - 1)
                                {
                                    SetHangarStates(ref MainObjectScript.LeftDockPlatform, DockUpdateType.AfterLogin);
                                }
                                else if (MainDataModel.ShipsOnAroundDock[i].HangarNumber == MainDataModel.PlayerShip.HangarNumber + 1)
                                {
                                    SetHangarStates(ref MainObjectScript.RightDockPlatform, DockUpdateType.AfterLogin);
                                }
                            }
                        }
                        ((LoadingUI)ViewGlobalController.LoadingView).LoadingState++;
                        #endregion
                        break;
                    case CommandEnum.GetDialog:
                        #region GetDialog
                        MainDataModel.CurrentDialog = JsonConvert.DeserializeObject<DialogNode>(data);
                        #endregion
                        break;
                    case CommandEnum.GetAllMyMissions:
                        #region GetAllMyMissions
                        MainDataModel.Missions = JsonConvert.DeserializeObject<List<MissionInfo>>(data);
                        #endregion
                        break;
                    case CommandEnum.GetAgentsByStation:
                        #region GetAgentsByStation
                        MainDataModel.AgentsOnStation = JsonConvert.DeserializeObject<List<Agent>>(data);
                        #endregion
                        break;
                    case CommandEnum.GetPassengersOnShip:
                        #region GetPassengersOnShip
                        var passengers = JsonConvert.DeserializeObject<List<Passenger>>(data);
                        // Passengers are split by InCapsule: false goes to the cabin list, true to
                        // the cargo-capsule list.
                        MainDataModel.PassengersOnCabin = passengers.Where(p => p.InCapsule == false).ToList();
                        MainDataModel.PassengersOnCapsulesOnCargo = passengers.Where(p => p.InCapsule == true).ToList();
                        #endregion
                        break;
                    case CommandEnum.GaloMarketGetItem:
                        #region GaloMarketGetItem
                        // Each of the four market replies replaces its own list and flags both the
                        // market tab controller and that reply's specific view.
                        MainDataModel.MarketItems = JsonConvert.DeserializeObject<List<Market>>(data);
                        ViewGlobalController.MarketTabControllerView.NeedUpdate = true;
                        ViewGlobalController.MarketGoodsView.NeedUpdate = true;
                        #endregion
                        break;
                    case CommandEnum.GaloMarketGetOrders:
                        #region GaloMarketGetOrders
                        MainDataModel.MarketOrders = JsonConvert.DeserializeObject<List<Market>>(data);
                        ViewGlobalController.MarketTabControllerView.NeedUpdate = true;
                        ViewGlobalController.MarketOrdersView.NeedUpdate = true;
                        #endregion
                        break;
                    case CommandEnum.GaloMarketGetCharacterGoods:
                        #region GaloMarketGetCharacterGoods
                        MainDataModel.MarketCharacterGoods = JsonConvert.DeserializeObject<List<Market>>(data);
                        ViewGlobalController.MarketTabControllerView.NeedUpdate = true;
                        ViewGlobalController.MarketMyGoodsView.NeedUpdate = true;
                        #endregion
                        break;
                    case CommandEnum.GaloMarketGetCharacterOrders:
                        #region GaloMarketGetCharacterOrders
                        MainDataModel.MarketCharacterOrders = JsonConvert.DeserializeObject<List<Market>>(data);
                        ViewGlobalController.MarketTabControllerView.NeedUpdate = true;
                        ViewGlobalController.MarketMyOrdersView.NeedUpdate = true;
                        #endregion
                        break;
                    case CommandEnum.MailAll:
                        #region MailAll
                        MainDataModel.UserMails = JsonConvert.DeserializeObject<List<Mail>>(data);
                        Debug.Log("Пришло письмо?");
                        #endregion
                        break;
                    case CommandEnum.SMS:
                        #region SMS
                        // The message is appended to the shared chat list, and the fast panel is
                        // flagged to redraw.
                        var sms = JsonConvert.DeserializeObject<ChatMessage>(data);
                        Debug.Log("app.sms." + sms.MessageType);
                        MainDataModel.MessageList.Add(sms);
                        ViewGlobalController.FastPanelView.NeedUpdate = true;
                        #endregion
                        break;
                    case CommandEnum.GetNews:
                        #region GetNews
                        MainDataModel.SelectedNews = JsonConvert.DeserializeObject<News>(data);
                        #endregion
                        break;
                    case CommandEnum.Spawn:
                        #region Spawn
                        var arriveShip = JsonConvert.DeserializeObject<SpawnMob>(data);
                        // Spawned entries are built with true as the third ShipBasic argument,
                        // unlike the other ShipBasic creations in this class.
                        MainDataModel.Ships.Add(new ShipBasic(arriveShip.Ship, arriveShip.Character, true));
                        #endregion
                        break;
                    case CommandEnum.GetWrecks:
                        #region GetWrecks
                        var wrecks = JsonConvert.DeserializeObject<List<Wreck>>(data);
                        // An empty list leaves Wrecks untouched. Otherwise Union drops duplicates
                        // using Wreck's default equality comparer and assigns a new list to
                        // MainDataModel.Wrecks.
                        if (wrecks.Count > 0)
                        {
                            MainDataModel.Wrecks = MainDataModel.Wrecks.Union(wrecks).ToList();
                        }
                        #endregion
                        break;
                    case CommandEnum.AddWreck:
                        #region AddWreck
                        var wreck = JsonConvert.DeserializeObject<Wreck>(data);
                        MainDataModel.Wrecks.Add(wreck);
                        #endregion
                        break;
                    case CommandEnum.GetWreckForLoot:
                        #region GetWreckForLoot
                        MainDataModel.CurrentSelectedForLootWreck = JsonConvert.DeserializeObject<Wreck>(data);
                        ViewGlobalController.CargoAndWreckView.NeedUpdate = true;
                        ItemListViewUIViewLogic.ViewState = ItemListViewUIViewLogic.ItemListViewState.WreckView;
                        #endregion
                        break;
                    case CommandEnum.GetContainers:
                        #region GetContainers
                        var containers = JsonConvert.DeserializeObject<List<Container>>(data);
                        if (containers.Count > 0)
                        {
                            MainDataModel.Containers = MainDataModel.Containers.Union(containers).ToList();
                        }
                        #endregion
                        break;
                    case CommandEnum.AddOrUpdateContainer:
                        #region AddContainer
                        var container = JsonConvert.DeserializeObject<Container>(data);
                        // Only an entry with the same Id and IsNewObject true is replaced in
                        // place. For example, an existing container 7 with IsNewObject false is
                        // not matched, so the incoming one is appended and two entries with Id 7
                        // remain.
                        var containerResultOut = MainDataModel.Containers.FirstOrDefault(c => c.Id == container.Id && c.IsNewObject == true);
                        if (containerResultOut == null)
                        {
                            MainDataModel.Containers.Add(container);
                        }
                        else
                        {
                            MainDataModel.Containers[MainDataModel.Containers.IndexOf(containerResultOut)] = container;
                        }
                        #endregion
                        break;
                    case CommandEnum.GetContainerForLoot:
                        #region GetContainerForLoot
                        MainDataModel.CurrentSelectedForLootContainer = JsonConvert.DeserializeObject<Container>(data);
                        ViewGlobalController.CargoAndWreckView.NeedUpdate = true;
                        ItemListViewUIViewLogic.ViewState = ItemListViewUIViewLogic.ItemListViewState.ContainerView;
                        #endregion
                        break;
                    case CommandEnum.DeleteContainer:
                        #region delete
                        var containerId = JsonConvert.DeserializeObject<int>(data);
                        // Uses the same match as AddOrUpdateContainer. The container stays in the
                        // list with "#remove_#" appended to its CharacterName.
                        var containerForDelete = MainDataModel.Containers.FirstOrDefault(c => c.Id == containerId && c.IsNewObject == true);
                        if (containerForDelete != null)
                        {
                            containerForDelete.CharacterName += "#remove_#";
                        }
                        #endregion
                        break;
                    case CommandEnum.GetAsteroids:
                        #region GetAsteroids
                        var asteroidList = JsonConvert.DeserializeObject<List<Asteroid>>(data);
                        if (asteroidList.Count > 0)
                        {
                            MainDataModel.Asteroids = MainDataModel.Asteroids.Union(asteroidList).ToList();
                        }
                        #endregion
                        break;
                    case CommandEnum.Asteroid:
                        #region Asteroid
                        var asteroidData = JsonConvert.DeserializeObject<Asteroid>(data);
                        // Only an asteroid already in the list is updated: its loot is replaced,
                        // its scan time is stamped in server time, and the scanner view is told to
                        // refresh that asteroid's key.
                        if (MainDataModel.Asteroids.Any())
                        {
                            var asteroid = MainDataModel.Asteroids.FirstOrDefault(a => a.Id == asteroidData.Id);
                            if (asteroid != null)
                            {
                                asteroid.ItemsForLoot = asteroidData.ItemsForLoot;
                                asteroid.ScanTime = DataSource.Source.GetServerTime(DateTime.Now);
                                ((ScannerUIViewLogic)ViewGlobalController.ScannerView).OnlySetTypeAndKeyForUpdate(TypeOfScannerList.Asteroids, asteroid.Id.ToString());
                            }
                        }
                        #endregion
                        break;
                    case CommandEnum.PartOfAsteroid:
                        #region PartOfAsteroid
                        var partAsteroidData = JsonConvert.DeserializeObject<Asteroid>(data);
                        Debug.Log("PartOfAsteroid?");
                        // A part is added only when its Id is not already present; an existing
                        // asteroid with that Id is not changed.
                        var asteroidOut = MainDataModel.Asteroids.FirstOrDefault(a => a.Id == partAsteroidData.Id);
                        if (asteroidOut == null)
                        {
                            MainDataModel.Asteroids.Add(partAsteroidData);
                            Debug.Log("PartOfAsteroid True");
                        }
                        #endregion
                        break;

                    default:
                        // Covers command bytes that match no case, including values outside
                        // CommandEnum. They are logged and otherwise ignored.
                        Debug.LogError("APP: Нераспознанная команда: " + cmd.ToString());
                        break;
                }
            }
            catch (NotSupportedException e)
            {
                // A NotSupportedException from a handler shows an unsupported-feature alert and
                // stops the client.
                MainController.AlertList.Add(new AlertData { Title = "Ошибка!", Text = "Текущая версия клиента не поддерживает данную функцию." });
                Debug.LogError("Текущая версия клиента не поддерживает данную функцию. Ошибка: " + e.ToString());
                stop();
            }
            catch (Exception e)
            {
                // The time uses the "hh" format, a 12-hour clock. The alert shows the command as
                // its integer value. The FeedBack report sent to the server has the form
                // "time:command:exception" before stop closes the connection.
                string currentTime = DataSource.Source.GetServerTime(DateTime.Now).ToString("hh:mm:ss");
                MainController.AlertList.Add(new AlertData { Title = "Ошибка!", Text = "Ошибка сети с внутренним кодом +" + (int)cmd });
                Debug.LogError("MainClientSwitch: " + e.ToString());
                Debug.LogError("Error Cmand: " + cmd);
                Debug.LogError("Error data: " + data);
                MainObjectScript.ExceptionForLogString = "Client.stop.error:" + e.ToString();
                MainController.AppServerClient.send(CommandEnum.FeedBack, currentTime + ":" + cmd + ":" + e.ToString());
                stop();
            }
        }

        /// <summary>
        /// Only for this player
        /// </summary>
        /// <param name="currentShip"></param>
        private void UpdateShip(Ship currentShip)
        {
            // Only an existing PlayerShip is recalculated in place. Without one, the update is
            // dropped with a log line.
            if (MainDataModel.PlayerShip != null)
            {
                MainDataModel.PlayerShip.ReCalculateValues(currentShip);
                ViewGlobalController.EquipmentView.NeedUpdate = true;
            }
            else
            {
                Debug.Log("Инициализация корабля не была проведена заранее.");
            }
        }

        /// <summary>
        /// установить номера ангаров в доке.
        /// </summary>
        private void UpdateHangarText(int hangarNumber)
        {
            // All three numbers are derived from PlayerShip.HangarNumber. For example, 12 gives 12
            // for the own platform, 11 for the left and 13 for the right, matching the −1/+1
            // neighbour checks in update.
            MainObjectScript.YourDockPlatform.HangarNumber = MainDataModel.PlayerShip.HangarNumber;
            MainObjectScript.LeftDockPlatform.HangarNumber = MainDataModel.PlayerShip.HangarNumber - 1;
            MainObjectScript.RightDockPlatform.HangarNumber = MainDataModel.PlayerShip.HangarNumber + 1;
        }
        /// <summary>
        /// третий параметр исключительно для текущего корабля.
        /// </summary>
        /// <param name="platform"></param>
        private void SetHangarStates(ref DockPlatform platform, DockUpdateType dockUpdateType, bool isPlayerShip = false)
        {
            #region раздача состояния определённому кораблю.
            // States are appended in the order written, so the order here is the order each
            // platform queues them. isPlayerShip only adds the warp text show and hide states; it
            // is passed as true only for the player's own platform.
            switch (dockUpdateType)
            {
                case DockUpdateType.AfterLogin:
                    platform.AddStateToList(HangarState.InstShipUpdate);
                    platform.AddStateToList(HangarState.InstPlatformPositionS);
                    platform.AddStateToList(HangarState.InstRotatePlatformToN);
                    platform.AddStateToList(HangarState.InstHatchOpen);
                    break;
                case DockUpdateType.Dock:
                    // Dock runs the shared docking sequence first, then adds the dialog check and
                    // hatch opening.
                    SetDockStates(ref platform, dockUpdateType, isPlayerShip);
                    platform.AddStateToList(HangarState.NewDialogChecking);
                    platform.AddStateToList(HangarState.HatchOpen);
                    break;
                case DockUpdateType.Undock:
                    Debug.LogError("код выхода в космос для стадий ангара. похоже только для других игроков. не доделано. возможно нужно унифицировать.");
                    // For the player's own ship, the hatch closing and platform move are wrapped
                    // between the warp text show and hide states.
                    if (isPlayerShip)
                    {
                        platform.AddStateToList(HangarState.WarpTextVisible);
                    }
                    platform.AddStateToList(HangarState.HatchClose);
                    platform.AddStateToList(HangarState.PlatformPositionToN);
                    if (isPlayerShip)
                    {
                        platform.AddStateToList(HangarState.WarpTextHide);
                    }
                    break;
                case DockUpdateType.ShipChange:
                    // ShipChange first moves the platform toward N, then reuses the docking
                    // sequence to bring the new ship in.
                    platform.AddStateToList(HangarState.PlatformPositionToN);
                    SetDockStates(ref platform, dockUpdateType, isPlayerShip);
                    break;
            }
            #endregion
        }
        /// <summary>
        /// Отдельный корабль домой
        /// </summary>
        /// <param name="platform"></param>
        /// <param name="dockUpdateType"></param>
        private void SetDockStates(ref DockPlatform platform, DockUpdateType dockUpdateType, bool isPlayerShip)
        {
            // Adds the fixed sequence of instant platform position, ship update, instant rotation
            // to S, move to S, then rotation to N. For the player's ship it is wrapped in the warp
            // text show and hide states.
            if (isPlayerShip)
            {
                platform.AddStateToList(HangarState.WarpTextVisible);
            }
            platform.AddStateToList(HangarState.InstPlatformPositionN);
            platform.AddStateToList(HangarState.InstShipUpdate);
            platform.AddStateToList(HangarState.InstRotatePlatformToS);
            platform.AddStateToList(HangarState.PlatformPositionToS);
            platform.AddStateToList(HangarState.RotatePlatformToN);
            if (isPlayerShip)
            {
                platform.AddStateToList(HangarState.WarpTextHide);
            }
        }

        #region Connection vars
        /// <summary>
        /// Streams used for client.
        /// </summary>
        private System.IO.Stream input, output;
        /// <summary>
        /// Used for TCP.
        /// </summary>
        internal bool work = true;
        /// <summary>
        /// The current reader thread; start joins it before creating a replacement.
        /// </summary>
        private Thread ThreadRead;
        protected Thread reader = null;
        protected TcpClient tcp;
        /// <summary>
        /// Allocated once per instance at 10,000,000 bytes, so a frame body can hold at most
        /// 5,000,000 UTF-16 characters. The header bytes are read into its start and then
        /// overwritten by the body.
        /// </summary>
        private byte[] readBuffer = new byte[10000000];
        private byte[] writeBuffer;
        #endregion

        #region Base info
        public string t;
        private string primary_login_server;
        private string secondary_login_server;

        #endregion
        /// <summary>
        /// Pairs a command with its payload so both can travel through the single object argument
        /// that Thread.Start passes to _send.
        /// </summary>
        private class message
        {
            public CommandEnum cmd;
            public object data;
            public message(CommandEnum cmd, object data)
            {
                this.cmd = cmd;
                this.data = data;
            }
        }

        /// <summary>
        /// Selects the state sequence in SetHangarStates. AfterLogin comes from CharSelection and
        /// GetHangarAroundShips, Dock from DockOk, Undock from UnDockOk for neighbours, and
        /// ShipChange from ShipChange.
        /// </summary>
        private enum DockUpdateType
        {
            /// <summary>
            /// После входа в игру.
            /// </summary>
            AfterLogin,
            /// <summary>
            /// Отправляет домой.
            /// </summary>
            Dock,
            /// <summary>
            /// Во вне станции.
            /// </summary>
            Undock,
            /// <summary>
            /// для игрока меняет корабль. для других увозит.
            /// </summary>
            ShipChange
        }
    }
}
