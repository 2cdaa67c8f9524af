/*
 * Records one application event as a row in the LOG table, falling back to the Windows event log
 * when the database path fails. The log type sets both the text stored in TIPO and the event log
 * severity. Constructing a LogEntry with arguments writes immediately, while the parameterless
 * form leaves the call to AddLogEntry to the caller.
 */
using System;
using System.Diagnostics;
using System.Configuration;
namespace Ralsara
{
    namespace LOG
    {
        public enum LogType
        {
            Login = 0,
            Informacion = 1,
            Proceso = 2,
            Report = 3,
            Excepcion = 99
        }
        public class LogEntry
        {
            public LogEntry()
            {}
            public LogEntry(LogType TipoEntrada,string Aplicacion , string Modulo, string Funcion,string Usuario,string Descripcion)
            {
                AddLogEntry( TipoEntrada, Aplicacion,  Modulo,  Funcion, Usuario, Descripcion);
            }
            public void AddLogEntry(LogType TipoEntrada,string Aplicacion ,string Modulo,string Funcion,string Usuario,string Descripcion)
            {
                EventLogEntryType logTipoEntrada;
                string StrTipoEntrada;
                
                // Login maps to SuccessAudit, Excepcion to Error, and every other value to
                // Information, including an undefined number cast to LogType, which is stored as
                // "Sin Especificar".
                switch (TipoEntrada)
                {
                    case LogType.Login:
                        StrTipoEntrada = "Login";
                        logTipoEntrada = EventLogEntryType.SuccessAudit;
                        break;
                    case LogType.Informacion:
                        StrTipoEntrada = "Informacion";
                        logTipoEntrada = EventLogEntryType.Information;    
                        break;
                    case LogType.Proceso:
                        StrTipoEntrada = "Proceso";
                        logTipoEntrada = EventLogEntryType.Information;    
                        break;
                    case LogType.Report:
                        StrTipoEntrada = "Report";
                        logTipoEntrada = EventLogEntryType.Information;    
                        break;

                    case LogType.Excepcion:
                        StrTipoEntrada = "Excepcion";
                        logTipoEntrada = EventLogEntryType.Error;
                        break;
                    default:
                        StrTipoEntrada = "Sin Especificar";
                        logTipoEntrada = EventLogEntryType.Information;   
                        break;
                }
                // The setting must be exactly lowercase "true". A missing USAR_LOG key makes
                // ToString throw on null, which is caught, so the entry goes to the event log
                // instead of being skipped.
                try
                {
                    //si en el archivo de configuraciooon esta desabilitado el log no hace nada
                    if( ConfigurationManager.AppSettings["USAR_LOG"].ToString() != "true" )
                        return;

                    // An empty description skips the database write with no fallback, but a null
                    // one is not equal to string.Empty and is still written.
                    if (Descripcion != string.Empty)
                    {
                        DataLinqDataContext DataClass = new DataLinqDataContext( ConfigurationManager.ConnectionStrings["LogConex"].ToString() );
                        LOG newEntry = new LOG();
                        
                        newEntry.ID = System.Guid.NewGuid();
                        newEntry.TIPO = StrTipoEntrada;
                        newEntry.APLICACION = Aplicacion;
                        newEntry.DESCRIPCION = Descripcion;
                        newEntry.MODULO = Modulo;
                        newEntry.FUNCION = Funcion;
                        newEntry.USUARIO = Usuario;
                        // Stored in local server time, not UTC.
                        newEntry.FECHA = DateTime.Now;
                        DataClass.LOG.InsertOnSubmit(newEntry);
                        DataClass.SubmitChanges();
                    }
                }
                catch 
                {
                    // Reached on any failure in the database path, such as a missing LogConex
                    // connection string or an insert or submit error. If creating the source or
                    // writing the entry fails too, the inner catch discards the entry.
                    try
                    {
                        if (!EventLog.SourceExists(Aplicacion))
                        {
                            EventLog.CreateEventSource(Aplicacion, "Application");
                        }
                        EventLog miEventLog = new EventLog();
                        string Entrada;
                        // The fallback text leaves out the application, which becomes the event
                        // source, and the TIPO text; the entry's severity carries the type
                        // instead.
                        Entrada = "DESCRIPCION: ->" + Descripcion + "\n";
                        Entrada += "MODULO: " + Modulo + "\n";
                        Entrada += "FUNCION: " + Funcion + "\n";
                        Entrada += "USUARIO: " + Usuario + "\n";
                        Entrada += "FECHA: " + DateTime.Now.ToString()  + "\n";
                        miEventLog.Source = Aplicacion;
                        
                        miEventLog.WriteEntry(Entrada,logTipoEntrada);
                
                    }
                    catch 
                    { 
                        //no hace nada solo atrapa la excepcion sin escribir en elevenlog 
                    }
                }
            }
        }
    }
}
