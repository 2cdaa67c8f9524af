/*
 * Runs LogEntry against the SqlServer stub and checks what reaches it: one committed row per
 * entry, with each LogType stored as its text and with ID and FECHA filled in. No row should be
 * stored for an empty description or when the configuration disables the log. With the server
 * stopped, an event log entry should be written instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralsara.LOG;
using Ralsara.Stubs;
using Xunit;

namespace Pruebas
{
    // LogConex del App.config apunta al stand-in de SQL Server en el puerto 14331
    public class LogEntryTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance per test, so each test starts its own server with an empty
        /// Filas on port 14331 and stops it in Dispose.
        /// </summary>
        private readonly SqlServer servidor = new SqlServer();

        public LogEntryTests()
        {
            servidor.Iniciar(14331);
        }

        public void Dispose()
        {
            servidor.Detener();
        }

        [Theory]
        [InlineData(LogType.Login, "Login")]
        [InlineData(LogType.Informacion, "Informacion")]
        [InlineData(LogType.Proceso, "Proceso")]
        [InlineData(LogType.Report, "Report")]
        [InlineData(LogType.Excepcion, "Excepcion")]
        [InlineData((LogType)7, "Sin Especificar")]
        public void CadaTipoGuardaUnaFila(LogType tipo, string tipoEsperado)
        {
            new LogEntry(tipo, "Pruebas", "LogEntryTests", "CadaTipo", "usuario", "Descripción de " + tipoEsperado);

            // The stub adds a row to Filas only when the transaction commits, so a single row
            // shows that the insert was committed.
            Dictionary<string, object> fila = Assert.Single(servidor.Filas);
            Assert.Equal(tipoEsperado, fila["TIPO"]);
            Assert.Equal("Pruebas", fila["APLICACION"]);
            Assert.Equal("LogEntryTests", fila["MODULO"]);
            Assert.Equal("CadaTipo", fila["FUNCION"]);
            Assert.Equal("usuario", fila["USUARIO"]);
            Assert.Equal("Descripción de " + tipoEsperado, fila["DESCRIPCION"]);
            Assert.NotEqual(Guid.Empty, fila["ID"]);
            Assert.InRange((DateTime)fila["FECHA"], DateTime.Now.AddMinutes(-1), DateTime.Now);
        }

        [Fact]
        public void DescripcionVaciaOLogDesactivadoNoGuardaNada()
        {
            new LogEntry(LogType.Proceso, "Pruebas", "LogEntryTests", "Vacia", "usuario", "");

            // un programa cuyo archivo de configuracion tiene USAR_LOG en "false"
            string config = Path.GetTempFileName();
            // Every "true" in the copied config becomes "false", not only the USAR_LOG value.
            File.WriteAllText(config, File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile).Replace("\"true\"", "\"false\""));
            // A separate AppDomain reads its settings from the altered file and leaves this
            // domain's configuration as it is; DoCallBack then runs the static method there.
            AppDomain programa = AppDomain.CreateDomain("SinLog", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            programa.DoCallBack(RegistrarConLogDesactivado);
            AppDomain.Unload(programa);

            // An empty Filas covers both the empty description and the disabled log.
            Assert.Empty(servidor.Filas);
        }

        private static void RegistrarConLogDesactivado()
        {
            new LogEntry(LogType.Proceso, "Pruebas", "LogEntryTests", "Desactivado", "usuario", "no se guarda");
        }

        [Fact]
        public void SinBaseDeDatosEscribeEnElEventLog()
        {
            string carpeta = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // Mono's local event log type writes entries as files under the given folder; the test
            // reads them back from its Application subfolder.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + carpeta);
            // With the listener stopped, the connection fails, which should send the entry to the
            // event log.
            servidor.Detener();

            new LogEntry(LogType.Excepcion, "Pruebas", "LogEntryTests", "EventLog", "usuario", "sin base de datos");

            string entrada = string.Concat(Directory.GetFiles(Path.Combine(carpeta, "Application"), "*", SearchOption.AllDirectories).Select(File.ReadAllText));
            Assert.Contains("DESCRIPCION: ->sin base de datos", entrada);
            Assert.Contains("MODULO: LogEntryTests", entrada);
            Assert.Contains("FUNCION: EventLog", entrada);
            Assert.Contains("USUARIO: usuario", entrada);
        }
    }
}
