// Stand-in for the Kactus application server: serves IKGnPmrepWCF over net.tcp under Mono, on an in-memory SQLite database.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using System.Xml;
using KGnPmrepBD.ServiceReference;
using Mono.Data.Sqlite;

namespace KGnPmrepWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class KGnPmrepWCF : IKGnPmrepWCF
    {
        static readonly SqliteConnection db = Open();
        string user;
        object company;

        static SqliteConnection Open()
        {
            SqliteConnection connection = new SqliteConnection("Data Source=:memory:");
            connection.Open();
            return connection;
        }

        // Runs sql with args as @p0, @p1...; each result row is an object[] of its column values.
        static object[] Query(string sql, params object[] args)
        {
            lock (db)
                using (SqliteCommand command = new SqliteCommand(sql, db))
                {
                    for (int i = 0; i < args.Length; i++)
                        command.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
                    List<object> rows = new List<object>();
                    using (SqliteDataReader reader = command.ExecuteReader())
                        while (reader.Read())
                        {
                            object[] row = new object[reader.FieldCount];
                            for (int i = 0; i < row.Length; i++)
                                row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                            rows.Add(row);
                        }
                    return rows.ToArray();
                }
        }

        // Query for a logged-in session; SQLite's errors reach the client as faults through FaultReply.
        object[] Provider(string sql, params object[] args)
        {
            CheckLogin();
            return Query(sql, args);
        }

        void CheckLogin()
        {
            if (user == null)
                throw new FaultException("La sesión no ha ingresado: llame a ProgramLogin");
        }

        object[] Columns(string table)
        {
            return Provider("SELECT name FROM pragma_table_info(@p0)", table).Select(r => ((object[])r)[0]).ToArray();
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            CheckLogin();
            List<object> errors = new List<object>();
            foreach (object[] row in (object[])Delta)
            {
                try { Query("INSERT INTO " + ProviderName + " VALUES (" + string.Join(",", row.Select((v, i) => "@p" + i)) + ")", row); }
                catch (SqliteException e) { errors.Add(e.Message); }
            }
            ErrorCount = errors.Count;
            return errors.Count == 0 ? null : errors.ToArray();
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            object[] rows = Provider(string.IsNullOrEmpty(CommandText) ? "SELECT * FROM " + ProviderName : CommandText);
            if (Count >= 0 && rows.Length > Count)
                Array.Resize(ref rows, Count);
            RecsOut = rows.Length;
            return rows;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            CheckLogin();
            return Data;
        }

        public object AS_GetProviderNames()
        {
            return ((object[])Provider("SELECT group_concat(name, ',') FROM sqlite_master WHERE type = 'table'")[0])[0];
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Columns(ProviderName);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            object[] rows = Provider("SELECT * FROM " + ProviderName + " WHERE " + Columns(ProviderName)[0] + " = @p0", Row);
            return rows.Length > 0 ? rows[0] : null;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Provider(CommandText);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string login = pDataIN[0] as string;
            if (string.IsNullOrEmpty(login))
            {
                pDataOUT = new object[0];
                pStError = "Usuario no válido: el usuario está vacío";
                return 1;
            }
            user = login;
            pDataOUT = new object[] { login };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            CheckLogin();
            pDataOUT = pDataIN;
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            CheckLogin();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Provider("CREATE TABLE IF NOT EXISTS SALIDAS (USUARIO, EMPRESA, PROGRAMA)");
            Provider("INSERT INTO SALIDAS VALUES (@p0, @p1, @p2)", user, company, pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            CheckLogin();
            pDataOUT = pArrPrograma.Select(p => (object)(p + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            CheckLogin();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            CheckLogin();
            company = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            CheckLogin();
            try
            {
                pDataOUT = Query((string)pDataIN[0]);
                pStError = "";
                return 0;
            }
            catch (SqliteException e)
            {
                pDataOUT = new object[0];
                pStError = e.Message;
                return 1;
            }
        }

        static void Main(string[] args)
        {
            string address = "net.tcp://localhost:" + (args.Length > 0 ? args[0] : "8090") + "/KGnPmrepWCF";
            ServiceHost host = new ServiceHost(typeof(KGnPmrepWCF));
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IKGnPmrepWCF), new NetTcpBinding(SecurityMode.None), address);
            foreach (OperationDescription operation in endpoint.Contract.Operations)
            {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new ObjectArrayKnown(operation));
            }
            host.Description.Behaviors.Add(new FaultReply());
            host.Open();
            Console.WriteLine("KGnPmrepWCF listening on " + address);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    // Mono's WCF leaves out [ServiceKnownType] on synchronous operations: give every serializer object[] as a known type.
    class ObjectArrayKnown : DataContractSerializerOperationBehavior
    {
        public ObjectArrayKnown(OperationDescription operation) : base(operation) { }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return new DataContractSerializer(type, name, ns, knownTypes.Concat(new[] { typeof(object[]) }));
        }

        public override XmlObjectSerializer CreateSerializer(Type type, XmlDictionaryString name, XmlDictionaryString ns, IList<Type> knownTypes)
        {
            return new DataContractSerializer(type, name, ns, knownTypes.Concat(new[] { typeof(object[]) }));
        }
    }

    // Mono's fault for an operation's exception carries neither its message nor the RelatesTo that the client waits for: send both.
    class FaultReply : IServiceBehavior, IErrorHandler
    {
        public void AddBindingParameters(ServiceDescription description, ServiceHostBase host, Collection<ServiceEndpoint> endpoints, BindingParameterCollection parameters) { }

        public void Validate(ServiceDescription description, ServiceHostBase host) { }

        public void ApplyDispatchBehavior(ServiceDescription description, ServiceHostBase host)
        {
            foreach (ChannelDispatcher dispatcher in host.ChannelDispatchers)
                dispatcher.ErrorHandlers.Add(this);
        }

        public bool HandleError(Exception error)
        {
            return false;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            fault = Message.CreateMessage(version, new FaultCode("Receiver"), error.Message, null);
            fault.Headers.RelatesTo = OperationContext.Current?.IncomingMessageHeaders.MessageId;
        }
    }
}
