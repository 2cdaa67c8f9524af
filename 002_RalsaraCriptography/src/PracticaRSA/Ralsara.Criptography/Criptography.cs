/*
 * Encrypts and decrypts text with RSA, using a key pair kept as XML in a file. crearXMLclaves
 * makes a new key pair and writes it, private part included, to a path. Cifrar and Descifrar read
 * that XML back through clavesXML, so the key file must exist before either is called. Text is
 * processed in fixed-size blocks with PKCS#1 v1.5 padding, and the ciphertext travels as Base64.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Ralsara.Criptography
{
    public class Criptography
    {
        /// <summary>
        /// Shared by all callers; holds the raw ciphertext of the latest Cifrar call.
        /// </summary>
        private static byte[] datos;

        /// <summary>
        /// crea el archivo con la clave
        /// </summary>
        public static void crearXMLclaves(string Direccion, string llave)
        {
            try
            {
                // A new provider generates a fresh key pair, so each call writes different keys.
                RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
                byte[] mensajeCifrado = Encoding.UTF8.GetBytes(llave);
                mensajeCifrado = cifrarBloques(rsa, mensajeCifrado);
                //Aquí generamos las 2 claves, cuando pasamos el parámetro TRUE
                //genera la clave privada muy importante no perder esta clave
                string clave = rsa.ToXmlString(true);

                // escribir fichero XML con las chaves
                // mirar si la direccion existe o sinos la crea
                string path = Path.GetDirectoryName(Direccion);
                // GetDirectoryName gives an empty string for a bare file name, and then no folder
                // is created.
                if (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                // The false argument overwrites any existing key file instead of appending to it.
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

        /// <summary>
        /// Returns the Base64 of all encrypted blocks joined together.
        /// </summary>
        public static string Cifrar(string texto, string Direc)
        {
            string k = clavesXML(Direc);
            byte[] cifrado = cifrar(texto, k);
            datos = cifrado;
            return Convert.ToBase64String(cifrado, 0, cifrado.Length);
        }

        /// <summary>
        /// The key XML must include the private part, and the decoded length must be a multiple of
        /// KeySize/8.
        /// </summary>
        public static string Descifrar(string textocifrado, string Direc)
        {
            string k = clavesXML(Direc);
            return descifrar(Convert.FromBase64String(textocifrado), k);
        }

        private static byte[] cifrar(string texto, string xmlKeys)
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(xmlKeys);
            return cifrarBloques(rsa, Encoding.Default.GetBytes(texto));
        }

        // RSA cifra como mucho KeySize/8 - 11 bytes de una vez: el texto mas largo se cifra por bloques
        private static byte[] cifrarBloques(RSACryptoServiceProvider rsa, byte[] mensaje)
        {
            // With a 1024-bit key the block is 117 bytes, so 300 bytes are split 117+117+66 and
            // give 3×128 = 384 encrypted bytes.
            int bloque = rsa.KeySize / 8 - 11;
            using (MemoryStream cifrado = new MemoryStream())
            {
                int i = 0;
                // Because the check comes after the body, empty input still produces one padded
                // block.
                do
                {
                    byte[] parte = rsa.Encrypt(mensaje.Skip(i).Take(bloque).ToArray(), false);
                    cifrado.Write(parte, 0, parte.Length);
                    i += bloque;
                } while (i < mensaje.Length);
                return cifrado.ToArray();
            }
        }

        private static string descifrar(byte[] datosEnc, string xmlKeys)
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(xmlKeys);
            // Each encrypted block is exactly the key size in bytes, 128 for a 1024-bit key.
            int bloque = rsa.KeySize / 8;
            byte[] reves;
            using (MemoryStream descifrado = new MemoryStream())
            {
                int i = 0;
                do
                {
                    byte[] parte = rsa.Decrypt(datosEnc.Skip(i).Take(bloque).ToArray(), false);
                    descifrado.Write(parte, 0, parte.Length);
                    i += bloque;
                } while (i < datosEnc.Length);
                reves = descifrado.ToArray();
            }
            // Uses Encoding.Default, the same encoding cifrar used to get the bytes.
            return Encoding.Default.GetString(reves);
        }
    }
}
