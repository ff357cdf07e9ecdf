using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KGnPmrepBD.Tests
{
    public class KGnPmrepTests : IClassFixture<StandIn>
    {
        readonly StandIn standIn;

        public KGnPmrepTests(StandIn standIn) => this.standIn = standIn;

        KGnPmrep Connect()
        {
            KGnPmrep server = new KGnPmrep();
            server.Set_Appserver(standIn.Address, "KGnPmrepWCF");
            return server;
        }

        KGnPmrep Login()
        {
            KGnPmrep server = Connect();
            Assert.Equal(0, server.ProgramLogin(new object[] { "ana" }, out _, out _));
            return server;
        }

        /// <summary>
        /// Asserts a 0 return and an empty error, so a failing statement stops the test here
        /// instead of handing back rows.
        /// </summary>
        object[] Sql(KGnPmrep server, string sql)
        {
            Assert.Equal(0, server.EjecutarSQL(new object[] { sql }, out object rows, out string error));
            Assert.Equal("", error);
            return (object[])rows;
        }

        [Fact]
        public void ProgramLogin_LogsInTheUser_RefusesAnEmptyOne_NothingRunsBeforeIt_AndAnUnreachableServerFailsIt()
        {
            standIn.Stop();
            int unreachable;
            string unreachableError;
            using (KGnPmrep down = Connect())
                unreachable = down.ProgramLogin(new object[] { "ana" }, out _, out unreachableError);
            // The server is restarted before any assertion, so a failure here cannot leave it down
            // for the tests that follow.
            standIn.Start();
            Assert.Equal(1, unreachable);
            Assert.Contains(standIn.Address, unreachableError);

            using KGnPmrep server = Connect();
            COMException before = Assert.Throws<COMException>(() => server.BuscarFechaServidor());
            Assert.Equal("La sesión no ha ingresado: llame a ProgramLogin", before.Message);

            Assert.Equal(1, server.ProgramLogin(new object[] { "" }, out _, out string error));
            Assert.Contains("vacío", error);

            Assert.Equal(0, server.ProgramLogin(new object[] { "ana" }, out object data, out _));
            Assert.Equal(new object[] { "ana" }, data);
        }

        [Fact]
        public void EjecutarSQL_RunsStatementsAndReturnsRows_OrSQLitesMessage()
        {
            using KGnPmrep server = Login();
            Sql(server, "CREATE TABLE T_SQL (ID, NOMBRE)");
            Sql(server, "INSERT INTO T_SQL VALUES (1, 'uno'), (2, 'dos')");
            // SQLite hands integers back as 64-bit values, so the expected rows use 1L; a boxed
            // int would not compare equal to them.
            Assert.Equal(new object[] { new object[] { 1L, "uno" }, new object[] { 2L, "dos" } }, Sql(server, "SELECT * FROM T_SQL"));

            Assert.Equal(1, server.EjecutarSQL(new object[] { "SELEC 1" }, out object rows, out string error));
            Assert.Contains("syntax error", error);
            Assert.Empty((object[])rows);
        }

        [Fact]
        public void ProviderRecords_AreAppliedThenRead()
        {
            using KGnPmrep server = Login();
            Sql(server, "CREATE TABLE T_PROV (ID, NOMBRE)");
            object owner = null;
            object delta = new object[] { new object[] { 1, "uno" }, new object[] { 2, "dos" } };
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("T_PROV", delta, 0, out int errors, ref owner));
            Assert.Equal(0, errors);
            // A missing table gives one error per failing row, each one SQLite's message naming
            // the table.
            object failed = server.AS_ApplyUpdates("T_NONE", new object[] { new object[] { 3 } }, 0, out errors, ref owner);
            Assert.Equal(1, errors);
            Assert.Contains("T_NONE", (string)((object[])failed)[0]);

            object param = DBNull.Value;
            // Count -1 sets no row limit, and a null CommandText reads the whole table. With Count
            // 1, the two rows are cut to one and count becomes 1.
            object records = server.AS_GetRecords("T_PROV", -1, out int count, 0, null, ref param, ref owner);
            Assert.Equal(new object[] { new object[] { 1L, "uno" }, new object[] { 2L, "dos" } }, records);
            Assert.Equal(2, count);
            Assert.Equal("", param);
            Assert.Single((object[])server.AS_GetRecords("T_PROV", 1, out count, 0, null, ref param, ref owner));
            Assert.Equal(1, count);

            // The names come back as one comma-separated string of every table, so only membership
            // is checked.
            Assert.Contains("T_PROV", ((string)server.AS_GetProviderNames()).Split(','));
            Assert.Equal(new object[] { "ID", "NOMBRE" }, server.AS_GetParams("T_PROV", ref owner));
            // Rows are looked up by their first column: ID 2 gives the second row.
            Assert.Equal(new object[] { 2L, "dos" }, server.AS_RowRequest("T_PROV", 2, 0, ref owner));
            Assert.Equal(new object[] { "" }, server.AS_DataRequest("T_PROV", DBNull.Value));
        }

        [Fact]
        public void AS_Execute_RunsTheCommand_OrThrowsSQLitesMessage()
        {
            using KGnPmrep server = Login();
            Sql(server, "CREATE TABLE T_EXEC (ID)");
            object param = null, owner = null;
            server.AS_Execute("T_EXEC", "INSERT INTO T_EXEC VALUES (7)", ref param, ref owner);
            Assert.Equal(new object[] { new object[] { 7L } }, server.AS_GetRecords("T_EXEC", -1, out _, 0, "", ref param, ref owner));

            // An SQLite failure is expected as a COMException whose whole message is SQLite's
            // text, matched from start to end.
            COMException bad = Assert.Throws<COMException>(() => server.AS_Execute("T_EXEC", "INSERT INTO T_MISSING VALUES (1)", ref param, ref owner));
            Assert.Matches(@"^SQLite error\s+no such table: T_MISSING$", bad.Message);
        }

        [Fact]
        public void SessionCalls_ReachTheServerForThisSession()
        {
            using KGnPmrep server = Login();
            server.AsignaEmpresa(new object[] { "EMP1" });
            server.ActualizarSalidas("PRG1");
            Assert.Equal(new object[] { new object[] { "ana", "EMP1", "PRG1" } }, Sql(server, "SELECT * FROM SALIDAS WHERE PROGRAMA = 'PRG1'"));

            Assert.Equal(0, server.Generic(DBNull.Value, out object generic));
            Assert.Equal(new object[] { "" }, generic);
            server.BuscarPathProgramaArreglo(new object[] { "KNMNOMIN", "KBDEMPRE" }, "", "", "ana", out object paths);
            Assert.Equal(new object[] { "KNMNOMIN.exe", "KBDEMPRE.exe" }, paths);
            Assert.Equal(3, server.GenerarRMT(new object[] { 1, 2, 3 }));
            Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ALostSession_IsReconnectedAndLoggedInAgain()
        {
            using KGnPmrep server = Login();
            // The restart drops the session and its login, yet the call must still succeed, so the
            // client has to reconnect and log in again on its own.
            standIn.Stop();
            standIn.Start();
            Assert.Equal(new object[] { new object[] { 1L } }, Sql(server, "SELECT 1"));
        }
    }
}
