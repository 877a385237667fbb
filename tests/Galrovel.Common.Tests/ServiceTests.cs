/*
 * Covers several small services: a compiled C# expression and a syntax error in one, salted
 * hashing, an ordered work queue on one named thread, the licence check's dependence on a dongle
 * library, and the colour of the Led control in each state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using Galrovel.Common.DynamicExpression;
using Galrovel.Common.Licensing;
using Galrovel.Common.WindowsControls;
using Xunit;

namespace Galrovel.Common.Tests
{
    public class ServiceTests
    {
        [Fact]
        public void ExpressionCompilesAndEvaluates()
        {
            // The expression has one int parameter named x, so Eval(20) gives 20 * 2 + 1 = 41.
            var f = new Function<int, int>("x * 2 + 1", "x", false, null, null);
            Assert.Equal(41, f.Eval(20));
        }

        [Fact]
        public void ExpressionWithASyntaxErrorFailsToCompile()
        {
            Assert.Throws<CompileException>(() =>
                new CSharpExpressionCompiler().CompileExpression("x +", typeof(int), typeof(int), "x", null, null));
        }

        [Fact]
        public void SaltedHashVerifiesOnlyTheSameText()
        {
            // Two hashes of the same text differ, so each call uses a fresh salt; both still
            // verify, and the check is case-sensitive.
            var first = "secret".ToHash(HashAlgorithmMethod.SHA256);
            var second = "secret".ToHash(HashAlgorithmMethod.SHA256);

            Assert.NotEqual(first, second);
            Assert.True(Hash.VerifyHash("secret", HashAlgorithmMethod.SHA256, first));
            Assert.False(Hash.VerifyHash("Secret", HashAlgorithmMethod.SHA256, first));
        }

        [Fact]
        public void WorkItemsRunInOrderOnTheirNamedThread()
        {
            var seen = new List<string>();
            // Each item records the name of the thread it runs on; all are expected on the thread
            // named Im_test.
            var processor = new WorkItemProcessor<int>("Im_test", i => seen.Add(i + "@" + Thread.CurrentThread.Name));

            for (int i = 1; i <= 3; i++)
                processor.QueueWorkItem(i);
            // Returns once item 4 is handled; since items run in queue order, items 1 to 3 are
            // done by then.
            processor.QueueWorkItemAndWait(4);

            Assert.Equal(new[] { "1@Im_test", "2@Im_test", "3@Im_test", "4@Im_test" }, seen);
        }

        [Fact]
        public void LicenceCheckRefusesWithoutTheDongleLibrary()
        {
            // Without SLL.DLL present, setting the licence file fails with a message naming that
            // library, and Token.Instance fails to load it.
            var ex = Assert.Throws<FileNotFoundException>(() => LicenseReader.SetLicenseFile("HSMServer.lic"));
            Assert.Contains("SLL.DLL", ex.Message, StringComparison.OrdinalIgnoreCase);
            Assert.Throws<DllNotFoundException>(() => Token.Instance);
        }

        [Fact]
        public void LedIsDrawnInTheColourOfEachState()
        {
            using (var led = new Led { Size = new Size(16, 16) })
            {
                var expected = new Dictionary<LedStatus, Color>
                {
                    { LedStatus.Off, Color.FromArgb(128, 128, 128) },
                    { LedStatus.Green, Color.FromArgb(0, 192, 0) },
                    { LedStatus.Red, Color.FromArgb(224, 0, 0) },
                };
                foreach (var pair in expected)
                {
                    led.Status = pair.Key;
                    using (var bmp = new Bitmap(16, 16))
                    {
                        // The centre pixel of a 16 by 16 drawing is compared, as ARGB integers,
                        // with the expected colour for each status.
                        led.DrawToBitmap(bmp, new Rectangle(0, 0, 16, 16));
                        Assert.Equal(pair.Value.ToArgb(), bmp.GetPixel(8, 8).ToArgb());
                    }
                }
            }
        }
    }
}
