/*
 * Checks that a BusinessException caught through a plain Exception handler keeps its concrete type
 * and the message given to its constructor.
 */
using System;
using Ralsara.ExceptionManagement;
using Xunit;

namespace Pruebas
{
    public class BusinessExceptionTests
    {
        [Fact]
        public void CapturadaComoExceptionLlevaElMensaje()
        {
            try
            {
                throw new BusinessException("Saldo insuficiente");
            }
            catch (Exception ex)
            {
                Assert.IsType<BusinessException>(ex);
                Assert.Equal("Saldo insuficiente", ex.Message);
            }
        }
    }
}
