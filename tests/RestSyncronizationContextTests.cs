using System.Threading;
using System.Windows.Forms;
using static Elnerex.IO.Utilities.RestSyncronizationContext;

public class RestSyncronizationContextTests
{
    [Fact]
    public void InstallAndPost()
    {
        bool before = true, after = false, ran = false;
        var t = new Thread(() =>
        {
            before = VerifyCurrentSynchronizationContext();
            SetSynchronizationContext();
            after = VerifyCurrentSynchronizationContext();
            Post(_ => ran = true);
            for (int i = 0; i < 500 && !ran; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        });
        t.SetApartmentState(ApartmentState.STA);
        t.Start();
        t.Join();
        Assert.Equal((false, true, true), (before, after, ran));
    }
}
