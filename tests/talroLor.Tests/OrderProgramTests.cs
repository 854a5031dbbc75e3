/*
 * Runs the order console as its own process, feeds it a scripted menu session on standard input
 * and checks the printed output for the expected certificate line, a successful order and the
 * closing text.
 */
using System.IO;
using Xunit;

namespace talroLor.Tests
{
    public class OrderProgramTests
    {
        [Fact]
        public void OrderConsole_PlacesAnOrderFromTheMenu()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(dir, "A123456789.pfx"), "certificate");
            using var p = Programs.Start("testPyOrderAPI", "testPyOrderAPI", dir);
            // After the menu choice, the answers follow SendNewOrderEx's argument order: market,
            // symbol, price, quantity, side, type and the rest. The trailing zeros leave the
            // menus.
            p.StandardInput.Write("1\ntse\n2330\n600\n1\nB\nL\nR\nN\nA\n0\n0\n");
            p.StandardInput.Close();
            // The output is read to the end before WaitForExit, so a full pipe cannot block the
            // child while the test waits on it.
            string output = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(30000));
            Assert.Contains("已成功設定簽章憑證", output);
            Assert.Contains("IsSucceed:True", output);
            Assert.Contains("Symbol:2330 Price:600 Side:B", output);
            Assert.Contains("Bye!", output);
        }
    }
}
