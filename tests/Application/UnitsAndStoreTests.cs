/*
 * Checks unit conversion in both unit systems, the properties panel following a unit switch, the
 * SBProperties text store, the text form of level grids, settings files with bad lines, and the
 * A-weighting table. EASEAddress.Settings is a shared static, so tests that change it set it back
 * to metric in finally. The panel test also restores the settings file on disk.
 */
using System;
using System.IO;
using System.Windows.Forms;
using EASE.Address.Properties;
using Xunit;

namespace EASE.Address.Tests.Application
{
    public class UnitsAndStoreTests
    {
        [Fact]
        public void UnitConversionFollowsTheUnitSystem()
        {
            try
            {
                EASEAddress.Settings.MetricUnits = true;
                Assert.Equal(2.5f, UnitHelper.ConvertM2X(2.5f));
                Assert.Equal("m", UnitHelper.LengthTag);
                Assert.Equal("101.3 kPa", UnitHelper.AirPressureUnits[0]);

                EASEAddress.Settings.MetricUnits = false;
                // 10 m is 32.8084 ft at 0.3048 m per foot, and converting back must give 10 again.
                Assert.Equal(32.8084f, UnitHelper.ConvertM2X(10f), 3);
                Assert.Equal(10f, UnitHelper.ConvertX2M(UnitHelper.ConvertM2X(10f)), 4);
                Assert.Equal("ft", UnitHelper.LengthTag);
                // 25.5 °C × 9/5 + 32 = 77.9 °F.
                Assert.Equal(77.9f, UnitHelper.TemperatureFromInternal(25.5f), 3);
                Assert.Equal(25.5f, UnitHelper.TemperatureToInternal(77.9f), 3);
                Assert.Equal("29.92 inHg", UnitHelper.AirPressureUnits[0]);
                Assert.Equal(UnitHelper.AirPressureFactors.Length, UnitHelper.AirPressureUnits.Length);
            }
            finally
            {
                EASEAddress.Settings.MetricUnits = true;
            }
        }

        [Fact]
        public void SwitchingUnitsRelabelsThePropertiesPanel()
        {
            using (var form = new MainForm())
            {
                form.Show();
                form.Project.Temperature = 25.5f;
                var temperature = (TextBox)form.ProjectProperties.Controls.Find("textBoxTemperature", true)[0];
                var label = (Label)form.ProjectProperties.Controls.Find("labelTemperature", true)[0];
                var pressure = (ComboBox)form.ProjectProperties.Controls.Find("comboBoxAirPressure", true)[0];
                // The fourth top menu holds the unit choices, with metric at index 0 and imperial
                // at index 1.
                var units = ((ToolStripMenuItem)form.MenuStrip.Items[3]).DropDownItems;
                // Clicking a unit writes the settings file. Its text is therefore kept to be put
                // back afterwards, or the file is deleted if there was none.
                string kept = File.Exists(Settings.DefaultPath) ? File.ReadAllText(Settings.DefaultPath) : null;
                try
                {
                    // Options > Imperial units, kept in the settings file for the next start.
                    units[1].PerformClick();
                    Assert.Equal("77.9", temperature.Text);
                    Assert.Contains("°F", label.Text);
                    Assert.Equal("29.92 inHg", pressure.Text);
                    Assert.False(Settings.Load(Settings.DefaultPath).MetricUnits);
                    units[0].PerformClick();
                    Assert.True(Settings.Load(Settings.DefaultPath).MetricUnits);
                }
                finally
                {
                    EASEAddress.Settings.MetricUnits = true;
                    if (kept == null) File.Delete(Settings.DefaultPath); else File.WriteAllText(Settings.DefaultPath, kept);
                }
                // Setting the flag directly, without the menu, is also expected to bring the field
                // back to Celsius.
                Assert.Equal("25.5", temperature.Text);
                form.Project.Save(Path.GetTempFileName());
                form.Close();
            }
        }

        [Fact]
        public void StoreEscapesTextAndKeepsNumbersExact()
        {
            var sbp = new SBProperties();
            sbp.SetValue("a.text", "x=1\r\nback\\slash");
            sbp.SetValue("a.int", 42);
            sbp.SetGeometryValue("a.float", 0.1f);
            sbp.Set("a.flag", true);
            string file = Path.GetTempFileName();
            sbp.Save(file);
            SBProperties back = SBProperties.Load(file);
            Assert.Equal("x=1\r\nback\\slash", back.GetValue("a.text", null));
            Assert.Equal(42, back.GetIntegerValue("a.int", 0));
            // 0.1f is compared as a double, so the stored text must give back the float's exact
            // binary value, not the decimal 0.1.
            Assert.Equal(0.1f, back.GetGeometryValueDouble("a.float", 0));
            Assert.True(back.Is("a.flag", false));
            // Text that isn't an integer and a missing key both give the default passed in.
            Assert.Equal(7, back.GetIntegerValue("a.text", 7));
            Assert.Equal("none", back.GetValue("missing", "none"));
        }

        [Fact]
        public void LevelGridsTurnIntoTextAndBack()
        {
            var grid = new float[2, 3, 2];
            grid[0, 1, 1] = 81.25f;
            grid[1, 2, 0] = float.NaN;
            grid[1, 0, 1] = float.NegativeInfinity;
            // NaN and negative infinity must come back as themselves, and all three sizes must be
            // kept.
            float[,,] back = SBProperties.ParseArray(SBProperties.FormatArray(grid));
            Assert.Equal(new[] { 2, 3, 2 }, new[] { back.GetLength(0), back.GetLength(1), back.GetLength(2) });
            Assert.Equal(grid, back);
            Assert.Equal("", SBProperties.FormatArray(null));
        }

        [Fact]
        public void SettingsFileKeepsDefaultsForMissingOrBadLines()
        {
            // The folder is a new GUID that doesn't exist yet, so Save is expected to create it.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "settings.txt");
            var settings = new Settings { MappingFrequency = 2000, MetricUnits = false };
            settings.Save(file);
            // An unparsable number, a number too large for its type and an unknown key must each
            // leave the defaults in place rather than fail the load.
            File.AppendAllText(file, "MappingQuality=lots\nCalcSpectrumDefinition=99999999999\nUnknown=1\n");
            Settings back = Settings.Load(file);
            Assert.Equal(2000f, back.MappingFrequency);
            Assert.False(back.MetricUnits);
            Assert.Equal(new Settings().MappingQuality, back.MappingQuality);
            // A missing file gives default settings, which use metric units.
            Assert.True(Settings.Load(file + ".missing").MetricUnits);
        }

        [Fact]
        public void AWeightingPerBand()
        {
            // A-weighting is 0 dB at 1 kHz by definition.
            int k1000 = EASEAddress.FrequencyViewScale.GetBandIndex(1000);
            Assert.Equal(0.0, EASEAddress.AWeighting[k1000], 1);
            // The lowest band lies at 99.2 Hz, where the A-weighting is about -19.3 dB (-19.1 at 100 Hz).
            Assert.InRange(EASEAddress.AWeighting[0], -19.4, -19.1);
            Assert.Equal(EASEAddress.FrequencyViewScale.NumberOfBands, EASEAddress.AWeighting.Length);
        }
    }
}
