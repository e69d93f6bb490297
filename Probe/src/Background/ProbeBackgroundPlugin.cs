/*
 * Polls each enabled probe device over HTTP, parses its semicolon-separated reading, and compares
 * temperature, humidity and pressure against the high and low thresholds stored on the probe item.
 * Init registers message receivers and then InitCommunications starts one task per configured
 * probe item running ProcessAction. Each loop calls updateserver, which downloads the reading and
 * passes it to checkinputs; that caches values in the shared result bag and calls checkstatus,
 * which updates child icons and raises an analytics event when a sensor's status code changes. A
 * failed poll goes to ProbeFault instead. Stop flags end the loops, either from Close or from a
 * restart triggered by configuration-change messages after an Update command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using VideoOS.Platform.Background;
using VideoOS.Platform;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;
using TORDABEX.Probe.Utils.Log;
using TORDABEX.Probe.Common.Configurations;
using System.Reflection;
using System.Configuration;
using Configuration = VideoOS.Platform.Configuration;
using System.Threading;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Newtonsoft.Json;
using static Probe.ProbeDefinition;
using VideoOS.Platform.Client;
using static Probe.ProbeCommonDefinitions;
using static VideoOS.Platform.Messaging.Message;
using Probe.License;






namespace Probe.Background
{
    public class ProbeBackgroundPlugin : BackgroundPlugin
    {
        /// <summary>
        /// Type string stamped on the header of every analytics event built in
        /// SendMessageToMilestone.
        /// </summary>
        public const string EVENT_HEADER_TYPE = "TORDABEX Probe event type";
        /// <summary>
        /// "s" is the .NET sortable date-time format specifier.
        /// </summary>
        public const string CONFIGURATION_TIME_PATTERN = "s";

        private const string ACCESS_NOT_PERMITTED = "Access not permitted";

        private const int DerivationIterations = 1000;

        /// <summary>
        /// Handles returned when receivers and filters are registered in InitMessages; Close passes
        /// them back to unregister the same registrations.
        /// </summary>
        private object _receiverExecuteCommand;
        private object _receiverConfigMessage;
        private object _receiverTriggerCommand;
        private object _receiverAdminMessages;

        /// <summary>
        /// Channel for the master site's server, obtained in InitMessages and used for filters, the
        /// connection-state event and SendUIMessageToSmartClient; it stays null if InitMessages
        /// failed before assigning it.
        /// </summary>
        private MessageCommunication _messageCommunication;
        /// <summary>
        /// One stop flag per probe item, indexed by the slot each task was given. Each
        /// ProcessAction task holds a reference to the array it started with. Setting an entry true
        /// ends that loop at its next check, even after InitCommunications has replaced this field
        /// with a new array.
        /// </summary>
        private bool[] _stop;
       
        /// <summary>
        /// Recreated empty on every InitCommunications call.
        /// </summary>
        private ConcurrentDictionary<string, int> ProbeSensors;
        private readonly bool[] InputsAnt = new bool[4];
        private readonly bool[] Ant_Outputstatus = new bool[4];
        /// <summary>
        /// Set to -1 by an Update command in ExecuteCommand_MessageReceiver, which arms the restart
        /// counter in ProbeConfig_MessageReceiver; it is reset to 0 when the restart fires and in
        /// Init.
        /// </summary>
        private int restart; 
        /// <summary>
        /// Counts configuration-changed indications received while restart is armed; the restart
        /// happens once it exceeds 3.
        /// </summary>
        private int start;
        /// <summary>
        /// Tasks started by InitCommunications, one slot per probe item in enumeration order; a
        /// disabled item or one that failed to start leaves its slot null.
        /// </summary>
        public Task[] tproceso;

        /// <summary>
        /// Latest parsed reading per device, matched by the first field of the device response. The
        /// bag is shared by all polling tasks and is not cleared on restart, so entries survive
        /// InitCommunications.
        /// </summary>
        private ConcurrentBag<ProbeDevicesSensors> result=new ConcurrentBag<ProbeDevicesSensors>();



        /// <summary>
        /// Ends the loop in Run; set by Close.
        /// </summary>
        private bool _Stop = false;



        /// <summary>
        /// Identifier the platform uses for this background plugin, taken from the shared
        /// definitions.
        /// </summary>
        public override Guid Id => ProbeCommonDefinitions.BackgroundPlugin;

        public override string Name => "Probe BackgroundPlugin";


        /// <summary>
        /// InitMessages runs first so the command and configuration receivers exist before any
        /// polling task starts; restart is set to 0 so no restart is armed at startup.
        /// </summary>
        public override void Init()
        {
            Logger.LogInfo(typeof(ProbeBackgroundPlugin), "ProbeBackgroundPlugin - Probes - Intializing...");

            InitMessages();
            restart = 0;
            InitCommunications();
         
        }

        /// <summary>
        /// Starts message communication for the master site's server, subscribes to connection
        /// changes and registers the four receivers. Any exception is logged and swallowed, so
        /// registrations after the failing step stay null; Close checks only _messageCommunication
        /// for null.
        /// </summary>
        private void InitMessages()
        {
            try
            {
                EnvironmentManager.Instance.TraceMessageCommunication = false;
                MessageCommunicationManager.Start(EnvironmentManager.Instance.MasterSite.ServerId);
                _messageCommunication = MessageCommunicationManager.Get(EnvironmentManager.Instance.MasterSite.ServerId);
                _messageCommunication.ConnectionStateChangedEvent += _messageCommunication_ConnectionStateChangedEvent;
                // System messages
                _receiverTriggerCommand = EnvironmentManager.Instance.RegisterReceiver(TriggerCommand_MessageReceiver, new MessageIdFilter(MessageId.Control.TriggerCommand));
                // Admin messages and command requests both go to ExecuteCommand_MessageReceiver,
                // which tells them apart only by the integer in message.Reason.
                _receiverAdminMessages = _messageCommunication.RegisterCommunicationFilter(ExecuteCommand_MessageReceiver, new CommunicationIdFilter(ProbeDefinition.MessageFromClientAdmin));
                _receiverExecuteCommand = _messageCommunication.RegisterCommunicationFilter(ExecuteCommand_MessageReceiver, new CommunicationIdFilter(ProbeDefinition.Messages.RequestForCommandMessageId));

                // Configuration-changed indications drive the counted restart in
                // ProbeConfig_MessageReceiver.
                _receiverConfigMessage = EnvironmentManager.Instance.RegisterReceiver(ProbeConfig_MessageReceiver, new MessageIdFilter(MessageId.Server.ConfigurationChangedIndication));
                EnvironmentManager.Instance.TraceMessageCommunication = false;
            }
            catch (Exception ex)
            {
                Logger.LogException(typeof(ProbeBackgroundPlugin), ex, true);
            }
        }
         /// <summary>
         /// Checks the license first and returns without creating tasks or a new stop array if it
         /// is invalid. Otherwise it loads appSettings into a GeneralConfiguration and starts one
         /// polling task for each enabled probe item. It is called from Init and again by the
         /// restart in ProbeConfig_MessageReceiver, replacing tproceso and _stop each time.
         /// </summary>
         private void InitCommunications()
        {
            ProbeSensors = new ConcurrentDictionary<string, int>();
   
            string LicenseStatus;
            if (!ProbeLicenseManager.Instance.IsValid(out LicenseStatus))
            {
                Logger.LogError(typeof(ProbeBackgroundPlugin), $"BackgroundPlugin can't start due license: {LicenseStatus}");
                return;
            }


            // OpenExeConfiguration with a path opens the configuration file that sits beside that
            // assembly, named after it with ".config" appended.
            var execPath = Assembly.GetExecutingAssembly().Location;
            System.Configuration.Configuration configFile = ConfigurationManager.OpenExeConfiguration(execPath);
            var dictionary = new Dictionary<string, string>();
            if (configFile != null)
            {
                foreach (KeyValueConfigurationElement setting in configFile.AppSettings.Settings)
                    dictionary.Add(setting.Key, setting.Value);
            }
            var generalConfig = new GeneralConfiguration(dictionary);
            // The item count sizes both tproceso and the stop array, so a slot index equals the
            // item's position in this list.
            var probeItems = Configuration.Instance.GetItemConfigurations(ProbeCommonDefinitions.PluginId, null, ProbeCommonDefinitions.ProbeKind);
            tproceso = new Task[probeItems.Count];
            // The local alias is captured by the task lambdas, so each task keeps checking this
            // exact array after _stop is later reassigned.
            bool[] stop = _stop = new bool[probeItems.Count];
            int proceso = 0;
           
            foreach (var item in probeItems)
            {
                try
                {
                    // A disabled item is skipped, but the finally block still advances proceso,
                    // keeping slots aligned with item positions; its tproceso slot stays null.
                    if (!item.Enabled)
                    {
                        Logger.LogInfo(typeof(ProbeBackgroundPlugin), $"Nodecom {item.Name} is disabled.");
                        continue;
                    }
                    Logger.LogInfo(typeof(ProbeBackgroundPlugin), $"Probe {item.Name} is enable, starting....");

                    // Each property is read with the indexer; a missing key throws, the catch
                    // below logs it, and that item gets no task.
                    var ip = item.Properties["IPAddress"];       
                    var port = item.Properties["PortAddress"];  
                    var user = item.Properties["User"];    
                    var password = item.Properties["Password"];
                    // A fixed copy of the slot index for the lambda, because proceso keeps
                    // changing as the loop continues.
                    int current = proceso;



                    // Thresholds stay as strings and are parsed on every check in checkstatus. The
                    // three sensor status codes start at 0, which matches none of 1, 2 or 3, so
                    // the first evaluation of each sensor always sends an event. ProbeStatus keeps
                    // its default here.
                    var ValoresMaxMin = new ProbeDefinition.ProbeSensorsHighLow
                    {
                        ip=item.Properties["IPAddress"],
                        PressureHigh = item.Properties["PressureHigh"],
                        PressureLow = item.Properties["PressureLow"],
                        TemperatureHigh = item.Properties["TemperatureHigh"],
                        TemperatureLow = item.Properties["TemperatureLow"],
                        HumidityHigh = item.Properties["HumidityHigh"],
                        HumidityLow = item.Properties["HumidityLow"],
                        TemperatureStatus = 0,
                        PressureStatus = 0,
                        HumidityStatus = 0,              
                    };

                    _stop[current] = false;
                    // Fire-and-forget: the task is only stored for later disposal on restart, and
                    // nothing awaits it.
                    tproceso[current] = Task.Run(() => ProcessAction(generalConfig, ip,port, user, password, current, ValoresMaxMin, stop));

                    Logger.LogInfo(typeof(ProbeBackgroundPlugin), $"Probe {item.Name} is enable, started.");
                }
                catch (Exception exp)
                {
                    // Startup errors are written to the platform log under the item's name, and
                    // the loop moves on to the next item.
                    EnvironmentManager.Instance.Log(false, $"Probe background task is not running, error: {exp.Message}", item.Name);
                }
                finally
                {
                    // Runs on skip, success and failure alike, so the next item always gets the
                    // next slot.
                    proceso = proceso + 1;
                }
            }
        }

   
        /// <summary>
        /// Loops until _stop[proceso] is set. Each pass looks up one probe item, writes a random
        /// temperature text to each of its temperature children, then waits 5 seconds. For example,
        /// numero 42 and NextDouble text "0.37…" give Substring(1, 2) = ".3" and the text "42.3
        /// ºC". The separator follows the current culture.
        /// </summary>
        private void ProcessTest(GeneralConfiguration config, string ip, string port, string user, string password, int proceso, ProbeDefinition.ProbeSensorsHighLow Valores)
        {
            bool[] value_Input_Ant = new bool[4];
            while (!_stop[proceso])
            {
              
                Logger.LogDebug(typeof(ProbeBackgroundPlugin), $"Probe background thread, Now updatingInfo...");

                var item = this.GetItem("192.168.2.213");
                List<Item> children2 = item.GetChildren();
                
                var Temp = children2.Where(h => h.FQID.Kind == ProbeCommonDefinitions.TemperatureKind);

                foreach (Item  temp in Temp)
                {

                    Random rnd = new Random();
                    int numero = rnd.Next(0, 100);
                    var t3 = rnd.NextDouble().ToString().Substring(1, 2);
                    var texto = $"{numero}{t3} ºC";



                    ProbeAlarmIconManager.ChangeIconText(temp, texto);

                }
                // Fixed 5-second interval, independent of the configured check interval.
                System.Threading.Thread.Sleep(5000);

            }
        }
        /// <summary>
        /// Polling loop for one device. The stop flag is checked only between passes, so a stop
        /// takes effect after the current request and up to one full sleep interval.
        /// </summary>
        private void ProcessAction(GeneralConfiguration config, string ip, string port, string user, string password, int proceso, ProbeDefinition.ProbeSensorsHighLow Valores, bool[] stop)
        {
            bool[] value_Input_Ant = new bool[4];
            while (!stop[proceso])
            {
                Logger.LogDebug(typeof(ProbeBackgroundPlugin), $"Probe background thread, Now updatingInfo...");
                updateserver(ip, port, user, password,value_Input_Ant,Valores);

                // The interval in milliseconds comes from appSettings through
                // GeneralConfiguration.
                System.Threading.Thread.Sleep(config.DevMode_MillisecondsToCheck);
            }
        }


        /// <summary>
        /// Copies the item's current threshold properties into the shared threshold object,
        /// assigning only the ones that differ. If no probe item has that address, nothing changes;
        /// exceptions are logged and swallowed.
        /// </summary>
        private void ProbesUpdateValues(string ipitem, ProbeDefinition.ProbeSensorsHighLow values)
        {
            try
            {
                Item item =GetItem(ipitem);

                if (item != null)
                {
                    if (values.ip!=ipitem) { values.ip = ipitem; }
                    if(values.PressureHigh!= item.Properties["PressureHigh"]) { values.PressureHigh = item.Properties["PressureHigh"]; }
                    if(values.PressureLow!= item.Properties["PressureLow"]) { values.PressureLow = item.Properties["PressureLow"]; }

                    if(values.TemperatureHigh!= item.Properties["TemperatureHigh"])  {values.TemperatureHigh = item.Properties["TemperatureHigh"]; }
                    if(values.TemperatureLow!= item.Properties["TemperatureLow"]) { values.TemperatureLow = item.Properties["TemperatureLow"]; }

                    if(values.HumidityHigh!= item.Properties["HumidityHigh"]) { values.HumidityHigh = item.Properties["HumidityHigh"]; }
                    if(values.HumidityLow!= item.Properties["HumidityLow"]) { values.HumidityLow = item.Properties["HumidityLow"]; }
                   


                }
            }
            catch (Exception ex)
            {
                Logger.LogException(typeof(BackgroundPlugin), $"Failed to updatedata_events fires ( {ex.Message}", ex);
                
            }
        }
        /// <summary>
        /// Sends a GET to /single on the device and hands the body to checkinputs. It returns the
        /// body, or the exception message on failure. Every exception, including parsing errors
        /// inside checkinputs, is logged and routed to ProbeFault.
        /// </summary>
        private string updateserver(string ip, string port, string user, string password,bool [] value_Input_Ant, ProbeDefinition.ProbeSensorsHighLow Valores)
        {
            string response = "";
            // The bare address is kept because ip is rewritten with the scheme below, while
            // GetItem in ProbeFault matches the configured IPAddress.
            string ipcopy = ip;
            try
            {
                using (WebClient wc = new WebClient
                {
                    Credentials = new NetworkCredential(user, password),
                })
                {
                    ip = $"http://{ip}";
                    // An explicit Basic header is added only when a user name is set; otherwise
                    // only the Credentials object is present.
                    if (user.Length != 0)
                    {
                        // Base64 of "user:password" encoded as ISO-8859-1, as the HTTP Basic
                        // scheme expects.
                        string encode = Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(user + ":" + password));
                        wc.Headers.Add("Authorization", "Basic " + encode);
                    }
                    var cadena = $"{ip}:{port}/single";             
                    response = wc.DownloadString(cadena);

                    // Runs inside the try so that a malformed response counts as a probe fault.
                    checkinputs(response, ip, port,value_Input_Ant, Valores);

                }
                Logger.LogDebug(typeof(BackgroundPlugin), $"updateserver response: {response}");
                return response;
            }
            catch (Exception ex)
            {
                Logger.LogException(typeof(BackgroundPlugin), $"Failed to updateserver (IP={ip}, port={port},user={user}: {ex.Message}", ex);
                ProbeFault(ipcopy, Valores);
                response = ex.Message;
                return response;
            }
        }
        /// <summary>
        /// Strips the unit suffix from each reading by length: 2 characters for temperature, 1 for
        /// humidity and 3 for pressure. For example, a humidity field "40%" becomes "40". The first
        /// response for a device is only stored; checkstatus runs from the second successful poll
        /// on. A response with fewer than five fields throws IndexOutOfRangeException, which
        /// updateserver turns into a fault.
        /// </summary>
        private void checkinputs(string responseString, string ip, string port,bool [] value_Input_Ant, ProbeDefinition.ProbeSensorsHighLow Valores)
        {
            var aux = responseString.Split(';');  //disp_name; name; temperature; humidity; pressure

            bool existe = false;
            
            
            
            // Matches by the first response field; checkstatus later looks the item up by that
            // same value, so it must equal the item's configured IPAddress.
            if (result.Count != 0)
            {
                foreach (ProbeDevicesSensors datos in result)
                { if (datos.ip == aux[0]) existe = true; }
            }

            if (!existe)
            {
                result.Add(new ProbeDevicesSensors { ip = aux[0], name=aux[1], temperatura = aux[2].Substring(0,aux[2].Length-2), humedad = aux[3].Substring(0, aux[3].Length - 1), presion = aux[4].Substring(0, aux[4].Length-3)});
               
            }
            else
            {
                foreach (ProbeDevicesSensors datos in result)
                {
                    if (datos.ip == aux[0])
                    {
                        datos.name = aux[1];
                        datos.temperatura = aux[2].Substring(0, aux[2].Length - 2);
                        datos.humedad = aux[3].Substring(0, aux[3].Length - 1);
                        datos.presion = aux[4].Substring(0, aux[4].Length - 3);
                        // Status 4 is set by ProbeFault. The first good reading after a fault
                        // restores the probe icon, sets status 1 and sends one Probe_Active event.
                        if (Valores.ProbeStatus == 4)
                        {
                            var item = GetItem(datos.ip);
                            Valores.ProbeStatus = 1;
                            ChangeIconStatus(item, ProbeState.Probe_Active, ProbeItemType.Probe, " ");

                            SendMessageToMilestone("Sensor DeActive " + ip,item, ProbeState.Probe_Active, ": " + item.Name + " ", null);
                        }
                        // The boolean result is not used here.
                        checkstatus(datos, Valores);

                    }
                }
            }
        }
        /// <summary>
        /// Looks up the probe item by the device address and walks its children. The last character
        /// of each child's kind Guid is parsed as an integer to pick the sensor type; a letter a–f
        /// makes int.Parse throw outside the per-sensor try. Codes are 1 normal, 2 high, 3 low and
        /// 4 fault. The icon is refreshed on every pass, but an event is sent only when the code
        /// changes.
        /// </summary>
        private  bool checkstatus(ProbeDevicesSensors datos, ProbeDefinition.ProbeSensorsHighLow Valores)
        {
            bool status = true;
            var probeitem = GetItem(datos.ip);

            var children = probeitem.GetChildren();


     
            foreach (var item in children)
            {
                var item_kind = item.FQID.Kind.ToString();
                var itemSettings = (ProbeCommonDefinitions.ProbeItemType)int.Parse(item_kind.Substring(item_kind.Length - 1));
                switch (itemSettings)
                {
                    case ProbeCommonDefinitions.ProbeItemType.Temperature:  try
                        {   
                         
                            // The text is built before the comparisons so every icon update shows
                            // the raw reading with its unit.
                            string temperaturatext =  $"{datos.temperatura} ºC";
                            
                            // A reading exactly equal to a threshold matches none of the three
                            // branches. For example, with high 30 and low 10, a reading of 30
                            // leaves the icon and status as they were. If high is below low, two
                            // branches can fire in one pass and the later one sets the status.
                            // Parsing uses the current culture.
                            if (decimal.Parse(datos.temperatura) > decimal.Parse(Valores.TemperatureHigh))
                            {
                                // Not awaited: icon updates run concurrently and can finish in any
                                // order relative to later updates for the same item.
                                Task.Run(() => ChangeIconStatus(item, ProbeState.Temperature_High, ProbeCommonDefinitions.ProbeItemType.Temperature, temperaturatext));  
                                // The event fires only on the transition into High, so repeated
                                // high readings update the icon but stay silent.
                                if (Valores.TemperatureStatus != 2)
                                {
                                    SendMessageToMilestone(datos.name, item, ProbeState.Temperature_High, datos.name + ": " +item.Name + " " , $"{datos.temperatura} ºC" );
                                    EnvironmentManager.Instance.Log(false, "ProbeDevice", $" Temperature send To Milestone {datos.name}: {item.Name} : {datos.temperatura} ºC , Status : High");
                                }
                            
                                Valores.TemperatureStatus = 2;
                                
                            }
                            if (decimal.Parse(datos.temperatura) < decimal.Parse(Valores.TemperatureLow))
                            {
                                Task.Run(() => ChangeIconStatus(item, ProbeState.Temperature_Low, ProbeCommonDefinitions.ProbeItemType.Temperature, temperaturatext));                                  
                                if (Valores.TemperatureStatus != 3)
                                {
                                    SendMessageToMilestone(datos.name, item, ProbeState.Temperature_Low, datos.name + ": " +item.Name + " ", $"{datos.temperatura} ºC" );
                                    EnvironmentManager.Instance.Log(false, "ProbeDevice", $" Temperature send To Milestone {datos.name}: {item.Name} : {datos.temperatura} ºC , Status : Low");
                                }
                                Valores.TemperatureStatus = 3;
                            }
                            // Strict comparisons on both sides, so normal means strictly between
                            // low and high.
                            if (decimal.Parse(datos.temperatura) < decimal.Parse(Valores.TemperatureHigh) && decimal.Parse(datos.temperatura) > decimal.Parse(Valores.TemperatureLow))
                            {
                                Task.Run(() => ChangeIconStatus(item, ProbeState.Temperature_Normal, ProbeCommonDefinitions.ProbeItemType.Temperature, temperaturatext));                                
                                if (Valores.TemperatureStatus != 1)
                                {
                                    SendMessageToMilestone(datos.name, item, ProbeState.Temperature_Normal, datos.name + ": " + item.Name + " " ,$"{datos.temperatura} ºC" );
                                    EnvironmentManager.Instance.Log(false, "ProbeDevice", $" Temperature send To Milestone {datos.name}: {item.Name} : {datos.temperatura} ºC , Status : Normal");
                                }
                                Valores.TemperatureStatus = 1;
                            }
                     
                        }
                        catch (Exception exp)
                        {

                            // A parse failure skips only this sensor and marks the overall result
                            // false; the other children are still checked.
                            Logger.LogError(typeof(ProbeBackgroundPlugin), $"Error Check Status Temperature {exp.Message}");
                            status = false;
                        }
                        break;
                    // Same three-way check as temperature, using the pressure thresholds and "hPa"
                    // text, with the same codes 2, 3 and 1.
                    case ProbeCommonDefinitions.ProbeItemType.Pressure:
                        try
                        {
                            string pressuretext = $"{datos.presion} hPa";
                            if (decimal.Parse(datos.presion) > decimal.Parse(Valores.PressureHigh))
                            {
                                Task.Run(() => ChangeIconStatus(item, ProbeState.Pressure_High, ProbeCommonDefinitions.ProbeItemType.Pressure, pressuretext));                                
                                if (Valores.PressureStatus != 2)
                                {
                                    SendMessageToMilestone(datos.name, item, ProbeState.Pressure_High, datos.name + ": " + item.Name + " " , $"{datos.presion} hPa" );
                                    EnvironmentManager.Instance.Log(false, "ProbeDevice", $" Pressure send To Milestone {datos.name}: {item.Name} : {datos.presion} hPa , Status : High");

                                }
                                Valores.PressureStatus = 2;
                            }
                            if (decimal.Parse(datos.presion) < decimal.Parse(Valores.PressureLow))
                            {
                                Task.Run(() => ChangeIconStatus(item, ProbeState.Pressure_Low, ProbeCommonDefinitions.ProbeItemType.Pressure, pressuretext)); 
 
                                if (Valores.PressureStatus != 3) 
                                {
                                    SendMessageToMilestone(datos.name, item, ProbeState.Pressure_Low, datos.name + ": " + item.Name + " ",$"{datos.presion} hPa"  );
                                    EnvironmentManager.Instance.Log(false, "ProbeDevice", $" Pressure send To Milestone {datos.name}: {item.Name} : {datos.presion} hPa , Status : Low");

                                }
                                Valores.PressureStatus = 3;
                            }
                            if (decimal.Parse(datos.presion) < decimal.Parse(Valores.PressureHigh) && decimal.Parse(datos.presion) > decimal.Parse(Valores.PressureLow))
                            {
                                Task.Run(() => ChangeIconStatus(item, ProbeState.Pressure_Normal, ProbeCommonDefinitions.ProbeItemType.Pressure, pressuretext));                                
                                if (Valores.PressureStatus != 1)
                                {
                                    SendMessageToMilestone(datos.name, item, ProbeState.Pressure_Normal, datos.name + ": " + item.Name + " " ,$"{datos.presion} hPa" );
                                    EnvironmentManager.Instance.Log(false, "ProbeDevice", $" Pressure send To Milestone {datos.name}: {item.Name} : {datos.presion} hPa , Status : Normal");

                                }
                                Valores.PressureStatus = 1;
                            }
         
                        }
                        catch (Exception exp)
                        {
                      
                            Logger.LogError(typeof(ProbeBackgroundPlugin), $"Error Check Status Pressure {exp.Message}");
                            status = false;
                        }
                        break;
                    // Same three-way check, using the humidity thresholds and "%" text.
                    case ProbeCommonDefinitions.ProbeItemType.Humidity:
                        try
                        {
                            string humiditytext = $"{datos.humedad} %";
                            if (decimal.Parse(datos.humedad) > decimal.Parse(Valores.HumidityHigh))
                            {
                                Task.Run(() => ChangeIconStatus(item, ProbeState.Humidity_High, ProbeCommonDefinitions.ProbeItemType.Humidity, humiditytext));                                
                                if (Valores.HumidityStatus != 2)
                                {
                                    SendMessageToMilestone(datos.name, item, ProbeState.Humidity_High, datos.name + ": " + item.Name + " ",$"{datos.humedad} %" );
                                    EnvironmentManager.Instance.Log(false, "ProbeDevice", $" Humidity send To Milestone {datos.name}: {item.Name} : {datos.humedad} % , Status : High");

                                }
                                Valores.HumidityStatus = 2;
                            }
                            if (decimal.Parse(datos.humedad) < decimal.Parse(Valores.HumidityLow))
                            {
                                Task.Run(() => ChangeIconStatus(item, ProbeState.Humidity_Low, ProbeCommonDefinitions.ProbeItemType.Humidity, humiditytext));                                
                                if (Valores.HumidityStatus != 3)
                                {
                                    SendMessageToMilestone(datos.name, item, ProbeState.Humidity_Low, datos.name + ": " + item.Name + " ",$"{datos.humedad} %" );
                                    EnvironmentManager.Instance.Log(false, "ProbeDevice", $" Humidity send To Milestone {datos.name}: {item.Name} : {datos.humedad} % , Status : Low");

                                }
                                Valores.HumidityStatus = 3;
                            }
                            if (decimal.Parse(datos.humedad) < decimal.Parse(Valores.HumidityHigh) && decimal.Parse(datos.humedad) > decimal.Parse(Valores.HumidityLow))
                            {
                                Task.Run(() => ChangeIconStatus(item, ProbeState.Humidity_Normal, ProbeCommonDefinitions.ProbeItemType.Humidity, humiditytext));                              
                                if (Valores.HumidityStatus != 1)
                                {
                                    SendMessageToMilestone(datos.name, item, ProbeState.Humidity_Normal, datos.name + ": " + item.Name + " ",$"{datos.humedad} %" );
                                    EnvironmentManager.Instance.Log(false, "ProbeDevice", $" Humidity send To Milestone {datos.name}: {item.Name} : {datos.humedad} % , Status : Normal");

                                }
                                Valores.HumidityStatus = 1;
                            }
                        }
                        catch (Exception exp)
                        {
                          
                            Logger.LogError(typeof(ProbeBackgroundPlugin), $"Error Check Status Humidity {exp.Message}");
                            status = false;
                        }
                        break;
                        }

             
                    }

            // False if any sensor check threw.
            return status;
        }
        /// <summary>
        /// Writes each reading, with its unit and a leading space, to the matching child icon
        /// through ProbeAlarmIconManager without touching status codes or sending events. A failure
        /// on one child is logged with the text being written, and the loop moves on to the next
        /// child.
        /// </summary>
        private void UpdateSensorData(Item item, ProbeDefinition.ProbeDevicesSensors datos)
        {
            try
            {
                List<Item> children = item.GetChildren();
                var texto = string.Empty;

                foreach (var child in children)
                {
                      try
                      {
                        var child_kind = child.FQID.Kind.ToString();
                        // Same last-character mapping from kind to sensor type as in checkstatus.
                        var childSettings = (ProbeCommonDefinitions.ProbeItemType)int.Parse(child_kind.Substring(child_kind.Length - 1));


                        switch (childSettings)
                        {
                            case ProbeCommonDefinitions.ProbeItemType.Temperature:
                                texto = $" {datos.temperatura} ºC";
                                ProbeAlarmIconManager.ChangeIconText(child, texto);
                                break;

                            case ProbeCommonDefinitions.ProbeItemType.Pressure:
                                texto = $" {datos.presion} hPa";
                                ProbeAlarmIconManager.ChangeIconText(child, texto);
                                
                                break;
                            case ProbeCommonDefinitions.ProbeItemType.Humidity:
                                texto = $" {datos.humedad} %";
                                ProbeAlarmIconManager.ChangeIconText(child, texto);
                                break;

                           
                        }

                    }
                    catch (Exception exp)
                    {
                   
                        Logger.LogError(typeof(ProbeBackgroundPlugin), $"Error write text: {texto} {exp.Message}");
                    }

                }
                     
            }
            catch (Exception ex)
            {
                Logger.LogError(typeof(ProbeBackgroundPlugin), $"Error UpdateSensorData  {ex.Message}");
               
            }

        }
        /// <summary>
        /// Tracing the two conditions: from status 0 or 1, both blocks run, so the probe icon goes
        /// inactive, a Probe_Deactive event is sent from each block, the status becomes 4 and every
        /// child is set to its fault icon. From status 4 nothing happens. Other values run only the
        /// first block. If no item has this address, the resulting exception is logged.
        /// </summary>
        private void ProbeFault(string ip, ProbeDefinition.ProbeSensorsHighLow Valores)
        {
            try
            {
                var item = GetItem(ip);
              
                List<Item> children = item.GetChildren();
                if (Valores.ProbeStatus != 4)
                {
                   
                    ChangeIconStatus(item, ProbeState.Probe_Deactive, ProbeItemType.Probe, " ");
                    SendMessageToMilestone("Sensor DeActive " + ip,item, ProbeState.Probe_Deactive, ": " + item.Name + " ", null);
                }
                if (Valores.ProbeStatus == 1 || Valores.ProbeStatus == 0)
                {
                    SendMessageToMilestone("Sensor DeActive " + ip, item, ProbeState.Probe_Deactive, ": " + item.Name + " ", null);
                    // Status 4 makes the next successful read in checkinputs send Probe_Active and
                    // keeps later failures silent.
                    Valores.ProbeStatus = 4;

                    foreach (var child in children)
                    {


                        var child_kind = child.FQID.Kind.ToString();
                        var childSettings = (ProbeCommonDefinitions.ProbeItemType)int.Parse(child_kind.Substring(child_kind.Length - 1));
                        switch (childSettings)
                        {

                            case ProbeItemType.Temperature:
                                // Children get only the unit as text while faulted. Their code 4
                                // differs from 1, 2 and 3, so the next good reading sends a fresh
                                // event for each sensor.
                                ChangeIconStatus(child, ProbeState.Temperature_Fault, ProbeCommonDefinitions.ProbeItemType.Temperature, " ºC");
                                Valores.TemperatureStatus = 4;
                                break;
                            case ProbeItemType.Pressure:
                                ChangeIconStatus(child, ProbeState.Pressure_Fault, ProbeCommonDefinitions.ProbeItemType.Pressure, " hPa");
                                Valores.PressureStatus = 4;
                                break;
                            case ProbeItemType.Humidity:
                                ChangeIconStatus(child, ProbeState.Humidity_Fault, ProbeCommonDefinitions.ProbeItemType.Humidity, " %");
                                Valores.HumidityStatus = 4;
                                break;
                        }

                    }
                }
         
            }
            catch (Exception ex)
            {
                Logger.LogError(typeof(ProbeBackgroundPlugin), $"Error ProbeFault  {ex.Message}");
               
            }
        }
        private void SendMessageToMilestone(string Probe, Item item, ProbeState messageId, string customTag, string valor, string itemDescription = null)
        {

            try
            {
                // item.Name may already hold reading text, because ChangeIconStatus overwrites
                // Name on every update.
                var sourceName = string.IsNullOrEmpty(itemDescription) ? item.Name : itemDescription;
                var source = new EventSource
                {
                    FQID = item.FQID,
                    Name = sourceName + Probe
                };
                var header_event = new EventHeader
                {
                    ID = Guid.NewGuid(),
                    Type = EVENT_HEADER_TYPE,
                    Timestamp = DateTime.Now,
                    Message = messageId.ToString(),
                    Source = source,
                    CustomTag = customTag
                };

                var analyticEvent = new AnalyticsEvent
                {
                    EventHeader = header_event
                };

                var message = new Message(MessageId.Server.NewEventCommand)
                {
                    Data = analyticEvent
                };
                EnvironmentManager.Instance.SendMessage(message);
                Logger.LogDebug(
                    typeof(ProbeBackgroundPlugin),
                    $"BackgroundEventSender - Probe '{Probe}' - Message {messageId} sent for item '{sourceName}', kind={item.FQID.Kind}.");
            }
            catch (Exception ex)
            {
                Logger.LogError(typeof(ProbeBackgroundPlugin), $"Error sendtoMilestone  {ex.Message}");
      
            }
        }

        

        /// <summary>
        /// Sets every stop flag and unregisters receivers without waiting for the tasks, so loops
        /// end after their current sleep. The null check covers a license failure during Init,
        /// which leaves _stop unassigned.
        /// </summary>
        public override void Close()
        {
        
            _Stop = true;
            for (int i = 0; _stop != null && i < _stop.Length; i++)
                _stop[i] = true;
            EnvironmentManager.Instance.UnRegisterReceiver(_receiverTriggerCommand);
            EnvironmentManager.Instance.UnRegisterReceiver(_receiverConfigMessage);
            if (_messageCommunication != null)
            {
                _messageCommunication.ConnectionStateChangedEvent -= _messageCommunication_ConnectionStateChangedEvent;
                _messageCommunication.UnRegisterCommunicationFilter(_receiverAdminMessages);
                _messageCommunication.UnRegisterCommunicationFilter(_receiverExecuteCommand);
            }
        }
    

        /// <summary>
        /// Resolves the destination into a probe and optional child, stops if either is disabled,
        /// and maps the child's name to a ProtocolCommands.Outputs value whose number becomes the
        /// device channel. Data equal to "Deactivate" sends "0"; anything else, including null,
        /// sends "1". The PUT runs as a fire-and-forget task, and the method always returns null.
        /// </summary>
        private object TriggerCommand_MessageReceiver(Message message, FQID destination, FQID sender)
        {
            try
            {
                var deviceStatus = message.Data as string;

                var success = GetItemData(destination, out var parentItem, out var channel, out var panelId, out var output, out var itemKind);
                if (!success)
                    return null;

                if (!ItemsAreEnabled(panelId, parentItem, channel)) return null;

                var ipitem = parentItem.Properties["IPAddress"];
                var port = parentItem.Properties["PortAddress"];
                var user = parentItem.Properties["User"];
                var password = parentItem.Properties["Password"];

                // A command aimed at the probe itself has no child and ends here, as does any
                // child name shorter than 7 characters.
                if (channel == null || channel.Name.Length < 7)
                    return null;
                // Numeric value of the seventh character minus one; this value is replaced below
                // by the enum value.
                var Channel = ((char.GetNumericValue(channel.Name, 6)) - 1).ToString();



                // The whole child name must parse as an Outputs member, and its underlying number
                // is sent as the channel.
                success= Enum.TryParse(channel.Name, out ProtocolCommands.Outputs value);
                if (!success)
                {
                    Logger.LogError(typeof(ProbeBackgroundPlugin), $"Channel {channel.Name} is not an output");
                    return null;
                }

                Channel = ((uint)value).ToString();
                var valor = (deviceStatus == "Deactivate")? "0" : "1";

                Task.Run(() => SendtoProbe(ipitem, port, user, password, Channel, valor));

                bool.TryParse(channel.Properties["NCNO"], out bool normallyClosed);

                Logger.LogInfo(GetType(), $"Pending to validate permissions for command: {deviceStatus} (Kind={itemKind}).");

                // This check runs after the command has already been dispatched, so it only
                // decides whether the debug line below is written.
                if (itemKind == ProbeCommonDefinitions.ProbeKind)
                {
                }
                else if (itemKind == ProbeCommonDefinitions.PressureKind ||
                         itemKind == ProbeCommonDefinitions.TemperatureKind ||
                         itemKind == ProbeCommonDefinitions.HumidityKind)
                {
                }
                else
                {
                    Logger.LogDebug(typeof(ProbeBackgroundPlugin),
                        $"Security administration is not implemented yet for command '{deviceStatus}', ItemKind='{itemKind}'");
                    return null;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(typeof(ProbeBackgroundPlugin), ex, true);
            }

            return null;
        }

        /// <summary>
        /// Parses message.Reason as an integer into CapturedataProcess, so Reason must be decimal
        /// digit text. Only Update has an effect: it arms the restart counter, and the actual
        /// restart happens on configuration-changed indications.
        /// </summary>
        private object ExecuteCommand_MessageReceiver(Message message, FQID destination, FQID sender)
        {

            var datos = message.Data.ToString();

            var mode = (CapturedataProcess)int.Parse(message.Reason);

            switch (mode)
            {
                case CapturedataProcess.New:
                    break;
                case CapturedataProcess.Update:
                    restart = -1;
                    start = 0;  
                    break;
                case CapturedataProcess.Delete:
                    break;
            }
            return null;
        }


        /// <summary>
        /// On each successful connection, asks which endpoints are online by transmitting a
        /// WhoAreOnlineRequest with no destination.
        /// </summary>
        private void _messageCommunication_ConnectionStateChangedEvent(object sender, System.EventArgs e)
        {
            if (_messageCommunication.IsConnected)
            {
                try
                {
                    _messageCommunication.TransmitMessage(new Message("MessageCommunication.WhoAreOnlineRequest"), null, null, null);
                }
                catch (System.Exception ex)
                {
                    Logger.LogException(typeof(ProbeBackgroundPlugin), ex, true);
                }
            }

        }




        /// <summary>
        /// While restart is armed, counts configuration-changed indications. For example, after
        /// Update sets start to 0, indications 1 to 3 raise start to 3 and do nothing; the fourth
        /// makes it 4, which is over 3, so the restart runs. The restart sets all current stop
        /// flags, disposes finished tasks, blocks this handler for 5 seconds, then calls
        /// InitCommunications to re-read the license, settings and items.
        /// </summary>
        private object ProbeConfig_MessageReceiver(Message message, FQID destination, FQID sender)
        {
            if (restart == -1)
            {
                start = start + 1;
                if (start > 3)
                {
                    restart = 0;

                    for(int i=0;i<_stop.Length;i++)
                    {
                        _stop[i] = true;
                    }
                    

                    try
                    { foreach (Task tarea in tproceso) if (tarea.Status == TaskStatus.RanToCompletion) tarea.Dispose(); }
                    catch {  }

                    tproceso = null;
                    System.Threading.Thread.Sleep(5000);
  
                    if (tproceso != null)
                    {
                        for (int i = 0; i < tproceso.Length; i++)
                        {
                            try
                            {
                                if (tproceso[i].Status != TaskStatus.Canceled) tproceso[i].Dispose();
                                System.Threading.Thread.Sleep(500);
                            }
                            catch (Exception ex)
                            {
                                Logger.LogException(typeof(ProbeBackgroundPlugin), ex, true);
                            }
                        }
                    }

                    // Builds a new stop array and task list; old loops still hold the old array,
                    // whose flags were set above.
                    InitCommunications();
                }
            }

            return null;
        }

        /// <summary>
        /// Looks up the configured item for the destination and passes its kind on to the overload
        /// below.
        /// </summary>
        private bool GetItemData(FQID destination, out Item parentItem, out Item childItem, out string panelId, out string itemId, out Guid itemKind)
        {
            var item = Configuration.Instance.GetItem(destination);
            itemKind = item.FQID.Kind;
            return GetItemData(item, itemKind, out parentItem, out childItem, out panelId, out itemId);
        }
        /// <summary>
        /// For a probe item, the item is the parent with no child, and both ids come from its Probe
        /// setting. For the pressure, temperature and humidity kinds, the parent is GetParent(),
        /// itemId comes from the child's own setting key and panelId from the parent's Probe
        /// setting. Any other kind is logged and returns false with every output null.
        /// </summary>
        private bool GetItemData(Item item, Guid itemKind, out Item parentItem, out Item childItem, out string panelId, out string itemId)
        {
            if (itemKind == ProbeCommonDefinitions.ProbeKind)
            {
                parentItem = item;
                childItem = null;
                itemId = item.GetProperty(ProbeSettingsKey.Probe);
                panelId = item.GetProperty(ProbeSettingsKey.Probe);
                return true;
            }
            else if (itemKind == ProbeCommonDefinitions.ProbeKind || itemKind == ProbeCommonDefinitions.PressureKind)
            {
                parentItem = item.GetParent();
                childItem = item;
                itemId = childItem.GetProperty(ProbeSettingsKey.Pressure);
                panelId = parentItem.GetProperty(ProbeSettingsKey.Probe);
                return true;
            }
            else if (itemKind == ProbeCommonDefinitions.ProbeKind || itemKind == ProbeCommonDefinitions.TemperatureKind)
            {
                parentItem = item.GetParent();
                childItem = item;
                itemId = childItem.GetProperty(ProbeSettingsKey.Temperature);
                panelId = parentItem.GetProperty(ProbeSettingsKey.Probe);
                return true;
            }
            else if (itemKind == ProbeCommonDefinitions.ProbeKind || itemKind == ProbeCommonDefinitions.HumidityKind)
            {
                parentItem = item.GetParent();
                childItem = item;
                itemId = childItem.GetProperty(ProbeSettingsKey.Humidity);
                panelId = parentItem.GetProperty(ProbeSettingsKey.Probe);
                return true;
            }
            else
            {
                var message = $"Command is not for any nodecomo kind (ItemKind={item.FQID.Kind}, ObjectId={item.FQID.ObjectId}, ItemName={item.Name})";
                Logger.LogDebug(typeof(ProbeBackgroundPlugin), message);

                parentItem = null;
                childItem = null;
                panelId = null;
                itemId = null;               
                return false;
            }
        }

        /// <summary>
        /// A disabled parent or child blocks the command. The message names the child whenever one
        /// exists, otherwise the parent, and it is sent to the Smart Client before false is
        /// returned.
        /// </summary>
        private bool ItemsAreEnabled(string panelId, Item parentItem, Item childItem)
        {
            // check if debe Probes are disabled
            if (!parentItem.Enabled || (childItem != null && !childItem.Enabled))
            {
                // notify sender about the disable    
                string disableMessage;
                if (childItem == null)
                    disableMessage = String.Format(Probe.Properties.Resources.MSG_Tordabex_Probe_IsDisabled, parentItem.Name);
                else
                    disableMessage = String.Format(Probe.Properties.Resources.MSG_ItemIsDisabled, childItem.Name);

                SendUIMessageToSmartClient(panelId, new RequestResponseData
                {
                    UIMessage = disableMessage
                });
                return false;
            }

            return true;
        }
        /// <summary>
        /// Serializes the data to JSON and transmits it on the server channel with no destination,
        /// or through the local environment manager when no channel exists. Errors are wrapped with
        /// the message id and panel id and then logged.
        /// </summary>
        private void SendUIMessageToSmartClient(string panelId, RequestResponseData data)
        {
            string messageId = ProbeCommonDefinitions.Messages.ShowInSmartClientMessageId;
            try
            {
                Message message = new Message(messageId);
                message.Data = JsonConvert.SerializeObject(data);
                if (_messageCommunication != null)
                    _messageCommunication.TransmitMessage(message, null, null, null);
                else
                    EnvironmentManager.Instance.SendMessage(message);
            }
            catch (Exception exc)
            {
                Logger.LogException(typeof(ProbeBackgroundPlugin), new Exception($"SendMessage - Error to send message (MessageId='{messageId}') for Sensor '{panelId}'", exc), true);
            }
        }

        public void SendtoProbe(string ip, string port, string user, string pasword, string Channel, string value)
        {
            string url = "http://" + ip + ":" + port;

            try
            {

                using (WebClient wc = new WebClient())
                {

                    // The Basic header is always added here, even when the user name is empty.
                    string encode = Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(user + ":" + pasword));
                    wc.Headers.Add("Authorization", "Basic " + encode);


                    wc.Headers.Add(HttpRequestHeader.ContentType, "application/json");

                    url = url + "/do_value/slot_0/ch_" + Channel;

                    string input = "{\"Ch\": " + Channel + ",\"Stat\":" + value + ",\"Val\":" + value + "}";


                    wc.UploadString(url, "PUT", input);


                }
            }
            catch (Exception ex)
            {
                Logger.LogException(typeof(ProbeBackgroundPlugin), $"Failed to SendtoProbe ({url}): {ex.Message}", ex);

            }
        }
        
        /// <summary>
        /// Re-reads every probe item configuration on each call and returns the last one whose
        /// IPAddress equals the argument, or null if none does. An exception returns whatever was
        /// matched so far.
        /// </summary>
        private Item GetItem(string ip)
        {
            Item item = null;

            try
            {
                var probeItems = Configuration.Instance.GetItemConfigurations(ProbeCommonDefinitions.PluginId, null, ProbeCommonDefinitions.ProbeKind);
                foreach (Item item1 in probeItems)
                {
                    if (ip == item1.Properties["IPAddress"])
                    {
                        item = item1;
                    }
                }
          

            }

            catch (Exception)
            {
                return item;
            }
            return item; 
           
        }

        public override List<EnvironmentType> TargetEnvironments
        {
            // The plugin loads only in the service environment.
            get { return new List<EnvironmentType> { EnvironmentType.Service }; }
        }

        

        /// <summary>
        /// Builds the icon Guid as text from a fixed prefix, a per-sensor segment and the state's
        /// integer value padded to two digits. For example, value 7 gives "07", and 24 + 10 + 2
        /// characters form the 36-character Guid text. A value of 100 or more makes the text too
        /// long, and the FormatException is logged. It then overwrites the item's Name with text
        /// and reports the status change.
        /// </summary>
        private void ChangeIconStatus(Item sensorItem, ProbeState messageId, ProbeCommonDefinitions.ProbeItemType sensorType, string text)
        {
      
            var root = @"00000030-0000-0000-0004-";
            var stateProbe = root + "1000000001";
            var stateHumdity = root + "4000000001";
            var stateTemp = root + "3000000001";
            var statePressure = root + "2000000001";

            // The current key is the fallback, so a state not listed below, or a Guid format
            // error, keeps the existing icon.
            Guid iconKey = sensorItem.MapIconKey;

            try
            {

            switch (messageId)
            {
                case ProbeState.Probe_Active:
                    iconKey = new Guid(stateProbe + $"{(int)ProbeState.Probe_Active}".PadLeft(2, '0'));
                    break;
                case ProbeState.Probe_Deactive:
                    iconKey = new Guid(stateProbe + $"{(int)ProbeState.Probe_Deactive}".PadLeft(2, '0'));
                    break;
                case ProbeState.Pressure_Fault:
                    iconKey = new Guid(statePressure + $"{(int)ProbeState.Pressure_Fault}".PadLeft(2, '0'));
                    break;
                case ProbeState.Pressure_High:
                    iconKey = new Guid(statePressure + $"{(int)ProbeState.Pressure_High}".PadLeft(2, '0'));
                    break;
                case ProbeState.Pressure_Low:
                    iconKey = new Guid(statePressure + $"{(int)ProbeState.Pressure_Low}".PadLeft(2, '0'));
                    break;
                case ProbeState.Pressure_Normal:
                    iconKey = new Guid(statePressure + $"{(int)ProbeState.Pressure_Normal}".PadLeft(2, '0'));
                    break;
                case ProbeState.Temperature_Fault:
                    iconKey = new Guid(stateTemp + $"{(int)ProbeState.Temperature_Fault}".PadLeft(2, '0'));
                    break;
                case ProbeState.Temperature_High:
                    iconKey = new Guid(stateTemp + $"{(int)ProbeState.Temperature_High}".PadLeft(2, '0'));
                    break;
                case ProbeState.Temperature_Low:
                    iconKey = new Guid(stateTemp + $"{(int)ProbeState.Temperature_Low}".PadLeft(2, '0'));
                    break;
                case ProbeState.Temperature_Normal:
                    iconKey = new Guid(stateTemp + $"{(int)ProbeState.Temperature_Normal}".PadLeft(2, '0'));
                    break;
                case ProbeState.Humidity_Fault:
                    iconKey = new Guid(stateHumdity + $"{(int)ProbeState.Humidity_Fault}".PadLeft(2, '0'));
                    break;
                case ProbeState.Humidity_High:
                    iconKey = new Guid(stateHumdity + $"{(int)ProbeState.Humidity_High}".PadLeft(2, '0'));
                    break;
                case ProbeState.Humidity_Low:
                    iconKey = new Guid(stateHumdity + $"{(int)ProbeState.Humidity_Low}".PadLeft(2, '0'));
                    break;
                case ProbeState.Humidity_Normal:
                    iconKey = new Guid(stateHumdity + $"{(int)ProbeState.Humidity_Normal}".PadLeft(2, '0'));
                    break;
            }

            }
            catch (Exception e)
            {
                Logger.LogError(typeof(ProbeAlarmIconManager), $"Can not change Icon {e.Message}");

            }

            // The key is assigned only when it differs.
            if (sensorItem.MapIconKey != iconKey) sensorItem.MapIconKey = iconKey;
            sensorItem.Name = text;
            // Notifies the event server that the item changed, so clients pick up the new icon and
            // name.
            EventServerControl.Instance.ItemStatusChanged(sensorItem);
            
        }

        /// <summary>
        /// Logs a start line, sleeps in 2-second steps until Close sets _Stop, then logs a stop
        /// line.
        /// </summary>
        private void Run()
        {

            EnvironmentManager.Instance.Log(false, "Probe background thread", "Now starting...");
            while (!_Stop)
            {
                System.Threading.Thread.Sleep(2000);
            }

            EnvironmentManager.Instance.Log(false, "Probe background thread", "Now stopping...");
         

        }
      

    }

}
