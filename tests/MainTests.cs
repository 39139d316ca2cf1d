using System.Windows.Forms;
using Xunit;

namespace Tests
{
    public class MainTests
    {
        [Fact]
        public void StartsHiddenWithNoToken()
        {
            var main = new USBClassLibraryDemo.Main();
            bool visible = true;
            var timer = new Timer { Interval = 1500 };
            timer.Tick += (s, e) => { timer.Stop(); visible = main.Visible; main.Close(); };
            timer.Start();
            Application.Run(main);
            Assert.False(visible);
        }
    }
}
