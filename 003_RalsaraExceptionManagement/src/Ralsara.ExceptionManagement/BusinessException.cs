/*
 * Exception subclass with no members of its own; it can optionally pass a message to Exception.
 */
using System;

namespace Ralsara.ExceptionManagement
{
    public class BusinessException:Exception
    {
        public BusinessException() { }
        /// <summary>
        /// The message goes unchanged to the base Exception constructor.
        /// </summary>
        public BusinessException(string Mensaje) : base(Mensaje) { }
    }
}
