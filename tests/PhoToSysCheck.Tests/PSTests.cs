/*
 * Checks PS where no Photoshop is registered for COM: creating the application must throw rather
 * than return null, and AllInstancesCanBeCreated must return false.
 */
using System;
using Xunit;

namespace PhoToSysCheck.Tests
{
    // No Photoshop is registered for COM on this machine.
    public class PSTests
    {
        [Fact]
        public void CreateApplicationThrowsInsteadOfReturningNull()
        {
            Assert.ThrowsAny<Exception>(() => PhotoTestTool2.PS.CreateApplication());
        }

        [Fact]
        public void AllInstancesCanBeCreatedIsFalse()
        {
            Assert.False(PhotoTestTool2.PS.AllInstancesCanBeCreated());
        }
    }
}
