// Stand-in de Microsoft SQL Server para las pruebas y el ejemplo; no es un servidor de bases de datos.
// Escucha en 127.0.0.1 y habla solo la parte de TDS que System.Data.SqlClient envia para el INSERT de
// LINQ to SQL en dbo.[LOG]: PRELOGIN sin cifrado, LOGIN7, transacciones y sp_executesql. A todo lo
// demas responde con un ERROR. Guarda las filas en memoria e imprime cada una.
// Uso: mono SqlServer.exe [puerto]   (14330 si no se da)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Ralsara.Stubs
{
    public class SqlServer
    {
        public readonly List<Dictionary<string, object>> Filas = new List<Dictionary<string, object>>();
        private TcpListener servidor;

        public static void Main(string[] args)
        {
            int puerto = args.Length > 0 ? int.Parse(args[0]) : 14330;
            new SqlServer().Iniciar(puerto);
            Console.WriteLine("SqlServer escuchando en 127.0.0.1:" + puerto);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Iniciar(int puerto)
        {
            servidor = new TcpListener(IPAddress.Loopback, puerto);
            servidor.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient cliente = servidor.AcceptTcpClient();
                        new Thread(() => Atender(cliente)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException) { }
            }) { IsBackground = true }.Start();
        }

        public void Detener()
        {
            servidor.Stop();
        }

        private void Atender(TcpClient cliente)
        {
            using (Stream red = cliente.GetStream())
            {
                byte[] cabecera = new byte[8], m;
                while ((m = LeerMensaje(red, cabecera)) != null)
                {
                    MemoryStream respuesta = new MemoryStream();
                    BinaryWriter w = new BinaryWriter(respuesta);
                    try
                    {
                        Responder(cabecera[0], m, w);
                    }
                    catch (Exception ex)
                    {
                        respuesta.SetLength(0);
                        byte[] texto = Encoding.Unicode.GetBytes(ex.Message);
                        w.Write((byte)0xAA);
                        w.Write((ushort)(14 + texto.Length));
                        // Every failure is reported as error 50000 with state 1 and class 16 and
                        // the exception message, whatever went wrong; SQL Server sends the number
                        // and text of the actual error.
                        w.Write(50000);
                        w.Write(new byte[] { 1, 16 });
                        w.Write((ushort)(texto.Length / 2));
                        w.Write(texto);
                        w.Write(new byte[6]);
                        Fin(w, 0xFD, 2, 0);
                    }
                    int largo = (int)respuesta.Length + 8;
                    red.Write(new byte[] { 4, 1, (byte)(largo >> 8), (byte)largo, 0, 0, 1, 0 }, 0, 8);
                    red.Write(respuesta.ToArray(), 0, largo - 8);
                }
            }
        }

        // cada conexion tiene su hilo, su transaccion y sus filas sin confirmar
        [ThreadStatic]
        private static List<Dictionary<string, object>> pendientes;
        [ThreadStatic]
        private static byte[] transaccion;

        private void Responder(byte tipo, byte[] m, BinaryWriter w)
        {
            int pedido = tipo == 0x0E ? BitConverter.ToUInt16(m, BitConverter.ToInt32(m, 0)) : 0;
            // Every PRELOGIN is answered with encryption not supported, whatever the client asks;
            // SQL Server can instead agree to encrypt the connection.
            if (tipo == 0x12) // PRELOGIN: VERSION y ENCRYPTION = NOT_SUP
                w.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 10, 0, 0, 0, 0, 0, 2 });
            else if (tipo == 0x10) // LOGIN7: base de datos, intercalacion y LOGINACK (TDS 7.4)
            {
                // The login is accepted without checking user or password, and the database name
                // from the LOGIN7 packet is echoed back as the new database without checking that
                // it exists; SQL Server refuses a bad login or an unknown database.
                Cambio(w, 1, m.Skip(BitConverter.ToUInt16(m, 68)).Take(2 * BitConverter.ToUInt16(m, 70)).ToArray(), new byte[0], 2);
                Cambio(w, 7, new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }, new byte[0]);
                w.Write(new byte[] { 0xAD, 28, 0, 1, 0x74, 0, 0, 4, 9 });
                w.Write(Encoding.Unicode.GetBytes("SqlServer"));
                w.Write(new byte[] { 10, 0, 0, 0 });
                Fin(w, 0xFD, 0, 0);
            }
            else if (pedido == 5) // iniciar transaccion
            {
                transaccion = BitConverter.GetBytes(DateTime.Now.Ticks);
                pendientes = new List<Dictionary<string, object>>();
                Cambio(w, 8, transaccion, new byte[0]);
                Fin(w, 0xFD, 0, 0);
            }
            else if ((pedido == 7 || pedido == 8) && pendientes != null) // confirmar o deshacer
            {
                if (pedido == 7)
                    pendientes.ForEach(Guardar);
                pendientes = null;
                Cambio(w, (byte)(pedido + 2), new byte[0], transaccion);
                Fin(w, 0xFD, 0, 0);
            }
            else if (tipo == 0x03 && pendientes != null) // RPC dentro de la transaccion
            {
                // The insert is only queued with whatever columns the statement names, as no table
                // schema is checked; SQL Server rejects columns or values that do not fit the
                // table.
                pendientes.Add(Insertar(m));
                Fin(w, 0xFE, 0x10, 1);
            }
            else
                throw new NotSupportedException("Pedido no soportado: " + tipo + " " + pedido);
        }

        private void Guardar(Dictionary<string, object> fila)
        {
            lock (Filas)
                Filas.Add(fila);
            Console.WriteLine("[dbo].[LOG] " + string.Join(" ", fila.Select(c => c.Key + "=" + c.Value)));
        }

        // sp_executesql (ProcID 10) con INSERT INTO [dbo].[LOG](columnas) VALUES (@p0, ...)
        private static Dictionary<string, object> Insertar(byte[] m)
        {
            int p = BitConverter.ToInt32(m, 0) + 6; // ALL_HEADERS, ProcID y opciones
            if (BitConverter.ToUInt32(m, p - 6) != 0x000AFFFF)
                throw new NotSupportedException("Solo se admite sp_executesql");
            List<string> nombres = new List<string>();
            List<object> valores = new List<object>();
            while (p < m.Length)
            {
                nombres.Add(Encoding.Unicode.GetString(m, p + 1, 2 * m[p]));
                p += 2 + 2 * m[p];
                valores.Add(LeerValor(m, ref p));
            }
            Match insert = Regex.Match(valores[0] as string ?? "", @"^INSERT INTO \[dbo\]\.\[LOG\]\((.*)\)\r?\nVALUES \((.*)\)$");
            if (!insert.Success)
                throw new NotSupportedException("Sentencia no soportada: " + valores[0]);
            string[] columnas = insert.Groups[1].Value.Split(','), parametros = insert.Groups[2].Value.Split(',');
            return Enumerable.Range(0, columnas.Length).ToDictionary(i => columnas[i].Trim(' ', '[', ']'), i => valores[nombres.IndexOf(parametros[i].Trim())]);
        }

        // uniqueidentifier (0x24), datetime (0x6F) y nvarchar (0xE7; PLP si es nvarchar(max))
        private static object LeerValor(byte[] m, ref int p)
        {
            byte tipo = m[p];
            int largo = m[p + 2];
            if (tipo == 0x24 || tipo == 0x6F)
            {
                p += 3 + largo;
                if (largo == 0)
                    return null;
                if (tipo == 0x24)
                    return new Guid(m.Skip(p - 16).Take(16).ToArray());
                return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(m, p - 8)).AddTicks(BitConverter.ToUInt32(m, p - 4) * 100000L / 3);
            }
            if (tipo != 0xE7)
                throw new NotSupportedException("Tipo de parametro no soportado: " + tipo);
            MemoryStream texto = new MemoryStream();
            if (BitConverter.ToUInt16(m, p + 1) != 0xFFFF)
            {
                largo = BitConverter.ToUInt16(m, p + 8);
                p += 10 + largo;
                if (largo == 0xFFFF)
                    return null;
                texto.Write(m, p - largo, largo);
            }
            else
            {
                p += 16;
                if (BitConverter.ToInt64(m, p - 8) == -1)
                    return null;
                for (; (largo = BitConverter.ToInt32(m, p)) > 0; p += largo)
                    texto.Write(m, p += 4, largo);
                p += 4;
            }
            return Encoding.Unicode.GetString(texto.ToArray());
        }

        private static byte[] LeerMensaje(Stream red, byte[] cabecera)
        {
            MemoryStream mensaje = new MemoryStream();
            do
            {
                byte[] datos = Leer(red, cabecera) ? new byte[(cabecera[2] << 8 | cabecera[3]) - 8] : null;
                if (datos == null || !Leer(red, datos))
                    return null;
                mensaje.Write(datos, 0, datos.Length);
            } while ((cabecera[1] & 1) == 0);
            return mensaje.ToArray();
        }

        private static bool Leer(Stream red, byte[] b)
        {
            for (int n = 0, k; n < b.Length; n += k)
                if ((k = red.Read(b, n, b.Length - n)) <= 0)
                    return false;
            return true;
        }

        private static void Cambio(BinaryWriter w, byte tipo, byte[] nuevo, byte[] viejo, int ancho = 1)
        {
            w.Write(new byte[] { 0xE3, (byte)(3 + nuevo.Length + viejo.Length), 0, tipo, (byte)(nuevo.Length / ancho) });
            w.Write(nuevo);
            w.Write((byte)(viejo.Length / ancho));
            w.Write(viejo);
        }

        private static void Fin(BinaryWriter w, byte token, ushort estado, long cuenta)
        {
            w.Write(token);
            w.Write(estado);
            w.Write((ushort)0);
            w.Write(cuenta);
        }
    }
}
