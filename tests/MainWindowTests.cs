/*
 * Builds the Main splash form and checks that it is borderless and has its logo image and icon
 * resource. It then drives the private timer handler by setting the static stage field and
 * invoking the handler directly with a null sender. After each stage it reads the stage label and
 * progress bar through reflection.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Launcher.Tests
{
    public class MainWindowTests
    {
        static FieldInfo Field(string name)
        {
            // Both binding flags are needed: stage is static and is set with a null target, while
            // the controls are instance fields read from the form.
            return typeof(Main).GetField(name, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
        }

        [Fact]
        public void SplashHasItsImagesAndTimerShowsEachStage()
        {
            using (Main main = new Main())
            {
                Assert.Equal(FormBorderStyle.None, main.FormBorderStyle);
                Assert.NotNull(((PictureBox)Field("logoBox").GetValue(main)).Image);
                Assert.NotNull(new ComponentResourceManager(typeof(Main)).GetObject("$this.Icon"));

                Label label = (Label)Field("stageLbl").GetValue(main);
                ProgressBar bar = (ProgressBar)Field("statusBar").GetValue(main);
                MethodInfo tick = typeof(Main).GetMethod("stageTimer_Tick", BindingFlags.NonPublic | BindingFlags.Instance);
                Action<int> show = stage =>
                {
                    Field("stage").SetValue(null, stage);
                    tick.Invoke(main, new object[] { null, EventArgs.Empty });
                };
                show(5);
                Assert.Equal("Downloading client", label.Text);
                // Across stages 5, 6 and 10 the bar reads 50, 60 and 100.
                Assert.Equal(50, bar.Value);

                // Stages without a text keep the last one.
                show(6);
                Assert.Equal("Downloading client", label.Text);
                Assert.Equal(60, bar.Value);

                show(10);
                Assert.Equal("Starting client", label.Text);
                Assert.Equal(100, bar.Value);
            }
        }
    }
}
