/*
 * Exercises the RSA key-file helpers, with each test writing key XML files into its own temporary
 * folder. The tests check that the file holds the private key and that text with accented
 * characters survives an encrypt and decrypt round trip, both short and long. They also check that
 * text encrypted with one key file is not recovered with another.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Ralsara.Criptography;
using Xunit;

namespace Pruebas
{
    public class CriptographyTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder that does
        /// not exist yet, which crearXMLclaves has to create.
        /// </summary>
        private readonly string carpeta = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "claves");

        [Fact]
        public void CrearXMLclavesCreaLaCarpetaYGuardaLaClavePrivada()
        {
            string archivo = Path.Combine(carpeta, "claves.xml");
            Criptography.crearXMLclaves(archivo, "llave");
            // <D> is the private exponent element of RSA key XML, present only when the private
            // parameters are exported.
            Assert.Contains("<D>", File.ReadAllText(archivo));
        }

        [Fact]
        public void CifrarYDescifrarDevuelveElTexto()
        {
            string archivo = Path.Combine(carpeta, "claves.xml");
            Criptography.crearXMLclaves(archivo, "llave");
            string cifrado = Criptography.Cifrar("Año, acción y pingüino", archivo);
            Assert.Equal("Año, acción y pingüino", Criptography.Descifrar(cifrado, archivo));
        }

        [Fact]
        public void CifrarYDescifrarUnTextoLargoDevuelveElTexto()
        {
            // mas largo que lo que RSA cifra de una vez (117 bytes con clave de 1024 bits)
            string largo = string.Concat(Enumerable.Repeat("Año, acción y pingüino. ", 20));
            // The text above is 20 copies of a 24-character phrase, 480 characters in all, several
            // times that limit.
            string archivo = Path.Combine(carpeta, "claves.xml");
            Criptography.crearXMLclaves(archivo, largo);
            string cifrado = Criptography.Cifrar(largo, archivo);
            Assert.Equal(largo, Criptography.Descifrar(cifrado, archivo));
        }

        [Fact]
        public void DescifrarConOtroArchivoDeClavesNoDevuelveElTexto()
        {
            Criptography.crearXMLclaves(Path.Combine(carpeta, "a.xml"), "llave");
            Criptography.crearXMLclaves(Path.Combine(carpeta, "b.xml"), "llave");
            string cifrado = Criptography.Cifrar("secreto", Path.Combine(carpeta, "a.xml"));
            string descifrado = null;
            try
            {
                // Mono no siempre detecta el relleno PKCS#1 erroneo: a veces devuelve otro texto
                descifrado = Criptography.Descifrar(cifrado, Path.Combine(carpeta, "b.xml"));
            }
            catch (CryptographicException) { }
            // descifrado stays null when decryption throws, so this passes both on an exception
            // and on wrong text.
            Assert.NotEqual("secreto", descifrado);
        }
    }
}
