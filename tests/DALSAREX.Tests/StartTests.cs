/*
 * Checks the state the form reaches on start-up: the text boxes show the values from SYSTEM.dat
 * and each of the three robot ports accepts a connection. The second test connects a peer to each
 * port in turn, watching the link's lamp go lime on connect and red on close, and checks that a
 * move-done reply and a camera trigger each set their flag.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace DALSAREX.Tests
{
    public class StartTests
    {
        readonly App app = App.Current;

        [Fact]
        public void StartShowsTheSettingsOfSystemDatAndListensOnTheThreePorts()
        {
            Assert.Equal(app.StartIni("Camera", "ExposureTime1"), app.StartTexts["ExpTime_Txt"]);
            foreach (string key in new[] { "StandardX", "StandardY", "StandardU", "PrecisionXY", "PrecisionU" })
                Assert.Equal(app.StartIni("AOIParam", key), app.StartTexts[key + "_Txt"]);
            Assert.Equal(app.StartIni("GPParam", "MinGray"), app.StartTexts["GPMinGray_Txt"]);
            // Each peer is opened and closed at once, since only the connection itself is checked
            // here.
            for (int n = 1; n <= 3; n++)
                using (new Peer(app.Port(n))) { }
        }

        [Fact]
        public void EachLinkLightsItsLampAndDispatchesWhatItReceives()
        {
            string[] lamps = { "lb_Scara1_Connect", "lb_Scara2_Connect", "lb_Scara3_Connect" };
            string[] triggers = { "TMCAMERA", "GPCAMERA3", "AOICAMERA" };
            string[] flags = { "bRunTM", "bRunGP", "bRunAOI" };
            for (int n = 0; n < 3; n++)
            {
                var lamp = app.Field<Label>(lamps[n]);
                using (var peer = new Peer(app.Port(n + 1)))
                {
                    Assert.True(App.Wait(() => lamp.BackColor == Color.Lime));
                    peer.Send("OK\r\n");
                    Assert.True(App.Wait(() => app.Field<bool>("mes_Movedone")));
                    // Flags are reset after each check so the next link must set them again on its
                    // own.
                    app.SetField("mes_Movedone", false);
                    Assert.True(App.Wait(() => app.Ui(() => app.Field<Label>("lb_step").Text).Contains("Receive data(")));
                    peer.Send(triggers[n] + "\r\n");
                    Assert.True(App.Wait(() => app.Field<bool>(flags[n])));
                    app.SetField(flags[n], false);
                }
                Assert.True(App.Wait(() => lamp.BackColor == Color.Red));
            }
            // GPROW ends at 3, the number carried by the GPCAMERA3 trigger sent on the second
            // link.
            Assert.Equal(3, app.Field<int>("GPROW"));
        }
    }
}
