using System.Windows.Forms;
using Xunit;

namespace Update.Tests
{
    public class UpdateTests
    {
        [Fact]
        public void SecondUpdaterClosesItselfWhileTheFirstStaysOpen()
        {
            var first = new UPDATE();
            first.Show();
            var second = new UPDATE();
            second.Show();
            Application.DoEvents();

            Assert.True(second.IsDisposed);
            Assert.True(first.Visible);
            first.Close();
        }
    }
}
