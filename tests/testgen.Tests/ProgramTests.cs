/*
 * Drives the command-line program end to end by invoking its assembly entry point in-process and
 * asserting on the exit code, the captured console text and the files it writes. Run swaps
 * Console.Out for a buffer and always restores it, so every case sees only its own output. The
 * switch names and expected messages come from Text, so the assertions never repeat them. Because
 * Console.Out and the current directory are shared by the whole process, the cases are not run in
 * parallel.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace testgen.Tests
{
    /// <summary>
    /// The jobs, run through the program's entry point with the console captured
    /// </summary>
    public class ProgramTests
    {
        /// <summary>
        /// The three switch names, passed as "-name" or "-name:value" in every call to Run below.
        /// </summary>
        private static readonly string Project = Text(1513821039, 1);
        private static readonly string Source = Text(1513821034, 0);
        private static readonly string Output = Text(1513821026, 0);

        /// <summary>
        /// Every expected message and switch name is built here rather than written out, so it
        /// follows whatever the table yields for each id and mask.
        /// </summary>
        private static string Text(int id, int mask)
        {
            return KeyChecker.StringTables.ComposeText(id, mask, 0);
        }

        /// <summary>
        /// Calls the entry point with the given arguments and returns its exit code together with
        /// everything printed to standard output meanwhile.
        /// </summary>
        private static (int Code, string Printed) Run(params string[] args)
        {
            TextWriter original = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                // The entry point takes the string array as its single argument and returns an
                // int, which is unboxed here.
                int code = (int)typeof(KeyChecker).Assembly.EntryPoint.Invoke(null, new object[] { args });
                return (code, printed.ToString());
            }
            finally
            {
                // In finally, so a throwing entry point cannot leave later tests writing into this
                // buffer.
                Console.SetOut(original);
            }
        }

        [Fact]
        public void FewerThanTwoSwitchesShowUsage()
        {
            // The full usage text, ending in one newline, which the program must print exactly.
            string usage = Text(1513820717, 4) + Text(1513820672, 4) + Text(1513820921, 5) + Text(1513820886, 0)
                + Text(1513820804, 6) + Text(1513820825, 7) + Text(1513820451, 8) + Environment.NewLine;

            // One switch plus an argument without a dash counts as fewer than two switches, so the
            // run gives exit code 1 and the usage text.
            Assert.Equal((1, usage), Run("-" + Project + ":x.csproj", "loose"));
        }

        /// <summary>
        /// Each group's missing, empty and not-found case, every bad group reported in one run
        /// </summary>
        [Fact]
        public void EveryBadSwitchGroupIsReported()
        {
            // A fresh empty folder: "missing" under it never exists, and "*.cs" in it matches
            // nothing.
            string folder = Directory.CreateTempSubdirectory().FullName;
            string missing = Path.Combine(folder, "missing");
            string pattern = Path.Combine(folder, "*.cs");
            string nl = Environment.NewLine;

            // Each case sets two switches wrong, and the expected text has three lines, so the
            // switch that was left out is reported as well, one line per group in a fixed order,
            // with exit code 1.
            Assert.Equal((1, Text(1513821027, 5) + nl + Text(1513821183, 7) + nl + Text(1513820787, 6) + missing + nl),
                Run("-" + Source, "-" + Output + ":" + missing));
            Assert.Equal((1, Text(1513821017, 3) + nl + Text(1513821148, 7) + pattern + nl + Text(1513821113, 3) + nl),
                Run("-" + Project, "-" + Source + ":" + pattern));
            Assert.Equal((1, Text(1513820986, 2) + missing + nl + Text(1513820935, 3) + nl + Text(1513821073, 1) + nl),
                Run("-" + Project + ":" + missing, "-" + Output));
            Assert.Equal((1, Text(1513821027, 5) + nl + Text(1513821148, 7) + Path.Combine(missing, "*.cs") + nl),
                Run("-" + Source + ":" + Path.Combine(missing, "*.cs"), "-" + Output + ":" + folder));
            // None of the failed runs may create anything in the folder.
            Assert.Empty(Directory.GetFileSystemEntries(folder));
        }

        [Fact]
        public void GeneratesFixturesAndAddsThemToTheProject()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            string sources = Directory.CreateDirectory(Path.Combine(folder, "src")).FullName;
            string output = Directory.CreateDirectory(Path.Combine(folder, "out")).FullName;
            string project = Path.Combine(folder, "Tests.csproj");
            XNamespace ns = "http://schemas.microsoft.com/developer/msbuild/2003";
            // An old-style project in the MSBuild namespace that already lists one Compile item.
            new XDocument(new XElement(ns + "Project", new XElement(ns + "ItemGroup",
                new XElement(ns + "Compile", new XAttribute("Include", "Existing.cs"))))).Save(project);
            // Covers public and non-public classes and methods, an overload, a constructor, a
            // static method and a class outside any namespace.
            File.WriteAllText(Path.Combine(sources, "Calc.cs"), @"
namespace Demo.Maths
{
    public class Calc
    {
        public Calc() { }
        public int Add(int a, int b) { return a + b; }
        public double Add(double a, double b) { return a + b; }
        private void Hidden() { }
        public static int Twice(int x) { return x * 2; }
    }

    class Internal { public void Skipped() { } }
}

public class Plain { public void Run() { } }
");
            File.WriteAllText(Path.Combine(sources, "Greeter.cs"), @"
namespace Demo.Text;

public class Greeter
{
    public string Hello(string name) { return name; }
    protected void Inner() { }
}
");
            string[] args = { "-" + Project + ":" + project, "-" + Source + ":" + Path.Combine(sources, "*.cs"), "-" + Output + ":" + output };

            var first = Run(args);

            Assert.Equal(0, first.Code);
            // Internal gets no fixture because it is not public, while Plain gets one even though
            // it has no namespace.
            Assert.Equal(new[] { "CalcTest.cs", "GreeterTest.cs", "PlainTest.cs" }, Directory.GetFiles(output).Select(Path.GetFileName).Order());
            Assert.Equal(3, first.Printed.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries).Length);
            // The two Add overloads share one test, and the constructor and the private method get
            // none, while the static method does.
            Assert.Equal(@"using NUnit.Framework;

namespace Demo.Maths
{
    [TestFixture]
    public class CalcTest
    {
        [Test]
        public void AddTest()
        {
            Assert.Fail(""Calc.Add is not tested yet."");
        }

        [Test]
        public void TwiceTest()
        {
            Assert.Fail(""Calc.Twice is not tested yet."");
        }
    }
}
".ReplaceLineEndings(), File.ReadAllText(Path.Combine(output, "CalcTest.cs")));
            string greeter = File.ReadAllText(Path.Combine(output, "GreeterTest.cs"));
            // The file-scoped namespace comes out as a block namespace line.
            Assert.Contains("namespace Demo.Text" + Environment.NewLine, greeter);
            Assert.Contains("Assert.Fail(\"Greeter.Hello is not tested yet.\");", greeter);
            Assert.DoesNotContain("Inner", greeter);
            Assert.StartsWith("using NUnit.Framework;" + Environment.NewLine + Environment.NewLine + "[TestFixture]",
                File.ReadAllText(Path.Combine(output, "PlainTest.cs")));

            string calcTest = Path.Combine(output, "CalcTest.cs");
            File.WriteAllText(calcTest, "edited");
            // A second run must leave the edited fixture untouched.
            Assert.Equal(0, Run(args).Code);
            Assert.Equal("edited", File.ReadAllText(calcTest));
            // Each fixture is listed once, relative to the project, even after two runs;
            // backslashes are mapped to slashes so the check holds on any OS.
            Assert.Equal(new[] { "Existing.cs", "out/CalcTest.cs", "out/GreeterTest.cs", "out/PlainTest.cs" },
                XDocument.Load(project).Descendants(ns + "Compile").Select(item => item.Attribute("Include").Value.Replace('\\', '/')).Order());

            string sdkProject = Path.Combine(folder, "Sdk.csproj");
            File.WriteAllText(sdkProject, "<Project Sdk=\"Microsoft.NET.Sdk\" />");
            args[0] = "-" + Project + ":" + sdkProject;
            // A relative pattern, resolved against the current directory set below.
            args[1] = "-" + Source + ":Calc.cs";
            args[2] = "-" + Output + ":" + Directory.CreateDirectory(Path.Combine(folder, "sdk")).FullName;
            string current = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(sources);
            try
            {
                Assert.Equal(0, Run(args).Code);
            }
            finally
            {
                Directory.SetCurrentDirectory(current);
            }
            Assert.True(File.Exists(Path.Combine(folder, "sdk", "CalcTest.cs")));
            // A project with an Sdk attribute is read, but its text stays exactly as it was.
            Assert.Equal("<Project Sdk=\"Microsoft.NET.Sdk\" />", File.ReadAllText(sdkProject));

            File.WriteAllText(project, "not xml");
            args[0] = "-" + Project + ":" + project;
            // A project file that is not XML makes the run fail with exit code 1.
            Assert.Equal(1, Run(args).Code);
        }
    }
}
