/*
 * Writes an RTF report for a one-room project after a real mapping calculation. The worker's
 * completed result is stored on the room. The test waits up to 30 seconds for a progress report
 * with pass -1 before exporting, then checks the text, the embedded images and the cleanup.
 */
using System;
using System.Drawing;
using System.IO;
using EASE.Address.Objects;
using Xunit;

namespace EASE.Address.Tests.Application
{
    public class ReportTests
    {
        [Fact]
        public void ReportHoldsTheProjectRoomsAndImages()
        {
            var project = new Project { Title = "Hall {A}", Author = "Jane" };
            var room = project.Rooms[0];
            room.Name = "Foyer";
            var done = new System.Threading.ManualResetEvent(false);
            var worker = new BackgroundWorkerMapping(room);
            worker.MappingCalculationCompleted += (s, e) => room.MappingResult = e;
            worker.ProgressChanged += (s, e) => { if (((MappingProgressData)e.UserState).Pass == -1) done.Set(); };
            worker.Calculate();
            Assert.True(done.WaitOne(30000));
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rtf");
            // The exporter is internal to the application, which reaches it through IExporter.
            var exporter = (IExporter)Activator.CreateInstance(typeof(Project).Assembly.GetType("EASE.Address.RTF.RTFExporter"));
            exporter.Filename = file;
            exporter.Project = project;
            exporter.CreatePrintVersion();
            string rtf = File.ReadAllText(file);
            Assert.StartsWith(@"{\rtf1", rtf);
            // RTF escapes braces with a backslash, so the title appears as Hall \{A\}.
            Assert.Contains(@"Hall \{A\}", rtf);
            Assert.Contains("Foyer", rtf);
            Assert.Contains("Ceiling 6.5 in, wide", rtf);
            // The overview, the room plan and the distribution chart are embedded, and the
            // temporary bitmaps beside the report are gone.
            Assert.Equal(3, rtf.Split(new[] { @"\pngblip" }, StringSplitOptions.None).Length - 1);
            Assert.DoesNotContain(Directory.GetFiles(Path.GetDirectoryName(file)), f => f.StartsWith(file + "."));
        }
    }
}
