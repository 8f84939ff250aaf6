using System.Collections.Generic;
using Velneto.PM.WPF.CommonXL;
using Xunit;

namespace Velneto.Tests.Wpf
{
    public class CommandTests
    {
        [Fact]
        public void ADelegateCommandRunsItsActionAndTellsOnlyOfChangesInWhetherItCan()
        {
            bool allowed = true;
            var executed = new List<object>();
            int changes = 0;
            // The action and the check both close over locals, so the test can flip the answer
            // between calls and see each call's argument.
            var command = new DelegateCommand(p => executed.Add(p), p => allowed);
            command.CanExecuteChanged += (s, e) => changes++;

            Assert.True(command.CanExecute(null));
            Assert.True(command.CanExecute(null));
            allowed = false;
            Assert.False(command.CanExecute(null));
            // Execute runs the action even after CanExecute has answered false.
            command.Execute("tile");

            // One notice for the first answer and one for the switch to false; the repeated true
            // answer raises none.
            Assert.Equal(2, changes);
            Assert.Equal(new object[] { "tile" }, executed);
        }
    }
}
