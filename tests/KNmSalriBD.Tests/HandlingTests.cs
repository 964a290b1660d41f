/*
 * These tests check how KNmSalri turns server faults, argument shapes and lost sessions into
 * results for its caller. A FaultException that SalriService throws is expected to arrive as a
 * COMException whose Message is exactly the fault reason. A lost session comes from
 * server.Restart, which aborts the host and reopens it on the same port, so the next call on the
 * old channel fails. The two theories divide the calls into those expected to reconnect and those
 * expected to raise the session message.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

// The lost-session theories take the call's name only so that each case is named in the results.
#pragma warning disable xUnit1026

namespace KNmSalriBD.Tests
{
    /// <summary>
    /// How KNmSalri handles its calls: faults, the arrays it builds, and lost sessions.
    /// </summary>
    [Collection("AppServer")]
    public class HandlingTests
    {
        private AppServerFixture server;

        public HandlingTests(AppServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void ServerFaultsReachTheCallerAsCOMExceptionWithTheReason()
        {
            Object dataOut;
            using (KNmSalri salri = server.Connect())
            {
                // Connect does not log in, so user is null and CheckLogin throws the fault with
                // reason "not logged in".
                Assert.Equal("not logged in", Assert.Throws<COMException>(() => salri.Generic(new Object[] { 1 }, out dataOut)).Message);
            }
            using (KNmSalri salri = server.Login("maria"))
            {
                Object parameters = DBNull.Value;
                Object ownerData = null;
                Int32 recsOut;
                // Nothing was ever stored under "unknown", so TryGetValue fails and the fault
                // names the provider.
                Assert.Equal("Provider unknown holds no data", Assert.Throws<COMException>(() => salri.AS_GetRecords("unknown", -1, out recsOut, 0, null, ref parameters, ref ownerData)).Message);
            }
        }

        [Fact]
        public void DBNullAndSingleValuesAreSentAsArrays()
        {
            using (KNmSalri salri = server.Login("maria"))
            {
                Object ownerData = null;
                Int32 errorCount;
                Int32 recsOut;
                salri.AS_ApplyUpdates("normalized", 5, 0, out errorCount, ref ownerData);
                Object parameters = DBNull.Value;
                // A stored value that is not an array comes back as it is, and RecsOut becomes 1.
                Assert.Equal(5, salri.AS_GetRecords("normalized", -1, out recsOut, 0, null, ref parameters, ref ownerData));
                Assert.Equal("", parameters);
                // AS_GetParams returns what AS_GetRecords stored, which shows that DBNull was sent
                // as {""} and 7 as {7}. Either way, the caller's ref parameters is expected to
                // read "" afterwards.
                Assert.Equal(new Object[] { "" }, salri.AS_GetParams("normalized", ref ownerData));
                parameters = 7;
                salri.AS_GetRecords("normalized", -1, out recsOut, 0, null, ref parameters, ref ownerData);
                Assert.Equal("", parameters);
                Assert.Equal(new Object[] { 7 }, salri.AS_GetParams("normalized", ref ownerData));
                // AS_DataRequest echoes Data, so the DBNull argument is expected to arrive as
                // {""}.
                Assert.Equal(new Object[] { "" }, salri.AS_DataRequest("normalized", DBNull.Value));
            }
        }

        /// <summary>
        /// After the restart, each of these calls is expected to succeed. EjecutarSQL asserts 0,
        /// which is only possible if a new session was logged in.
        /// </summary>
        public static TheoryData<String, Action<KNmSalri>> CallsThatReconnect = new TheoryData<String, Action<KNmSalri>>
        {
            { "AS_GetRecords", salri => { Object parameters = DBNull.Value; Object ownerData = null; Int32 recsOut; salri.AS_GetRecords("lost", -1, out recsOut, 0, null, ref parameters, ref ownerData); } },
            { "AS_ApplyUpdates", salri => { Object ownerData = null; Int32 errorCount; salri.AS_ApplyUpdates("lost", 2, 0, out errorCount, ref ownerData); } },
            { "EjecutarSQL", salri => { Object dataOut; String error; Assert.Equal(0, salri.EjecutarSQL(new Object[] { "SELECT 3" }, out dataOut, out error)); } },
        };

        /// <summary>
        /// Each of these calls is expected to throw a COMException with the session message instead
        /// of reconnecting.
        /// </summary>
        public static TheoryData<String, Action<KNmSalri>> CallsThatDoNotReconnect = new TheoryData<String, Action<KNmSalri>>
        {
            { "AS_DataRequest", salri => salri.AS_DataRequest("lost", DBNull.Value) },
            { "AS_GetProviderNames", salri => salri.AS_GetProviderNames() },
            { "AS_GetParams", salri => { Object ownerData = null; salri.AS_GetParams("lost", ref ownerData); } },
            { "AS_RowRequest", salri => { Object ownerData = null; salri.AS_RowRequest("lost", 1, 0, ref ownerData); } },
            { "AS_Execute", salri => { Object parameters = 1; Object ownerData = null; salri.AS_Execute("lost", "", ref parameters, ref ownerData); } },
            { "Generic", salri => { Object dataOut; salri.Generic(new Object[] { 1 }, out dataOut); } },
            { "BuscarFechaServidor", salri => salri.BuscarFechaServidor() },
            { "ActualizarSalidas", salri => salri.ActualizarSalidas("P01") },
            { "BuscarPathProgramaArreglo", salri => { Object dataOut; salri.BuscarPathProgramaArreglo(new Object[] { "P01" }, "", "", "", out dataOut); } },
            { "GenerarRMT", salri => salri.GenerarRMT(new Object[] { 1 }) },
            { "AsignaEmpresa", salri => salri.AsignaEmpresa(new Object[] { "ACME" }) },
        };

        /// <summary>
        /// The new session has a login only through the replay of the last login's input.
        /// </summary>
        [Theory]
        [MemberData(nameof(CallsThatReconnect))]
        public void LostSessionReconnectsAndLogsInAgain(String call, Action<KNmSalri> action)
        {
            using (KNmSalri salri = server.Login("maria"))
            {
                Object ownerData = null;
                Int32 errorCount;
                // The data under "lost" is stored before the restart and survives it, because
                // providerData is static in this process. A replayed AS_GetRecords therefore finds
                // it.
                salri.AS_ApplyUpdates("lost", 1, 0, out errorCount, ref ownerData);
                server.Restart();
                action(salri);
            }
        }

        [Theory]
        [MemberData(nameof(CallsThatDoNotReconnect))]
        public void LostSessionGivesTheSessionMessage(String call, Action<KNmSalri> action)
        {
            using (KNmSalri salri = server.Login("maria"))
            {
                server.Restart();
                Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => action(salri)).Message);
            }
        }

        [Fact]
        public void LostSessionFailsProgramLoginWithTheTimeoutText()
        {
            using (KNmSalri salri = server.Login("maria"))
            {
                server.Restart();
                Object dataOut;
                String error;
                // After the restart, ProgramLogin is expected to return 1 and give 0 in dataOut
                // and the timeout text in error, not to reconnect.
                Assert.Equal(1, salri.ProgramLogin(new Object[] { "maria" }, out dataOut, out error));
                Assert.Equal(0, dataOut);
                Assert.Equal("The operation has timed out.", error);
            }
        }

        [Fact]
        public void FailedReplayedLoginGivesTheServerError()
        {
            using (KNmSalri salri = server.Login("maria"))
            {
                Object dataOut;
                String error;
                // The failed login leaves the first session's user as "maria", because the server
                // returns before assigning user. The last login input is still {""}, so the replay
                // after the restart fails with the server's reason.
                salri.ProgramLogin(new Object[] { "" }, out dataOut, out error);
                server.Restart();
                Assert.Equal("No user was given", Assert.Throws<COMException>(() => salri.EjecutarSQL(new Object[] { "SELECT 4" }, out dataOut, out error)).Message);
            }
        }
    }
}
