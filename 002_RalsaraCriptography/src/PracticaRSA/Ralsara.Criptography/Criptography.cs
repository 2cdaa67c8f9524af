using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Ralsara.Criptography
{
    public class Criptography
    {
        private static byte[] datos;

        /// <summary>
        /// crea el archivo con la clave
        /// </summary>
        public static void crearXMLclaves(string Direccion, string llave)
        {
            try
            {
                RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
                byte[] mensajeEclarado = Encoding.UTF8.GetBytes(llave);
                mensajeEclarado = rsa.Encrypt(mensajeEclarado, false);
                //Aquí generamos las 2 claves, cuando pasamos el parámetro TRUE
                //genera la clave privada muy importante no perder esta clave
                string clave = rsa.ToXmlString(true);

                // escribir fichero XML con las chaves
                // mirar si la direccion existe o sinos la crea
                string path = Path.GetDirectoryName(Direccion);
                if (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                using (StreamWriter f = new StreamWriter(Direccion, false, System.Text.Encoding.UTF8))
                {
                    f.WriteLine(clave);
                    f.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public static string clavesXML(string fichero)
        {
            string cadena_claves;
            using (StreamReader f = new StreamReader(fichero, System.Text.Encoding.UTF8))
            {
                // leer las chaves del fichero xml.

                cadena_claves = f.ReadToEnd();
                f.Close();
            }
            return cadena_claves;
        }

        public static string Cifrar(string texto, string Direc)
        {
            string k = clavesXML(Direc);
            byte[] cifrado = cifrar(texto, k);
            datos = cifrado;
            return Convert.ToBase64String(cifrado, 0, cifrado.Length);
        }

        public static string Descifrar(string textocifrado, string Direc)
        {
            string k = clavesXML(Direc);
            return descifrar(Convert.FromBase64String(textocifrado), k);
        }

        private static byte[] cifrar(string texto, string xmlKeys)
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(xmlKeys);
            return rsa.Encrypt(Encoding.Default.GetBytes(texto), false);
        }

        private static string descifrar(byte[] datosEnc, string xmlKeys)
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(xmlKeys);
            byte[] reves = rsa.Decrypt(datosEnc, false);
            return Encoding.Default.GetString(reves);
        }
    }
}
