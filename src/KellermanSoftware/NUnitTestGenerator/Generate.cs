using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace KellermanSoftware.NUnitTestGenerator
{
    /// <summary>
    /// Writes NUnit test fixtures for the public classes of C# source files
    /// </summary>
    public class Generate
    {
        /// <summary>
        /// Write a fixture for each public class of the files, with a failing test for each public
        /// method name, and add the fixtures written to the project's Compile items
        /// </summary>
        /// <param name="overwrite">Replace a test file that exists already</param>
        /// <param name="addToProject">Add each test file written to the project's Compile items</param>
        /// <param name="fileNames">The C# source files</param>
        /// <param name="projectFile">The test project file</param>
        /// <param name="outputPath">The folder the test files are written to</param>
        public void GenerateTests(bool overwrite, bool addToProject, List<string> fileNames, string projectFile, string outputPath)
        {
            XDocument project = addToProject ? XDocument.Load(projectFile) : null;
            var written = new List<string>();

            foreach (string fileName in fileNames)
            {
                SyntaxNode root = CSharpSyntaxTree.ParseText(File.ReadAllText(fileName)).GetRoot();

                foreach (ClassDeclarationSyntax classDeclaration in root.DescendantNodes().OfType<ClassDeclarationSyntax>())
                {
                    if (!IsPublic(classDeclaration.Modifiers))
                    {
                        continue;
                    }

                    string className = classDeclaration.Identifier.Text;
                    string testFile = Path.Combine(outputPath, className + "Test.cs");

                    if (!overwrite && File.Exists(testFile))
                    {
                        continue;
                    }

                    File.WriteAllText(testFile, FixtureText(classDeclaration, className));
                    Console.WriteLine(testFile);
                    written.Add(testFile);
                }
            }

            if (project != null)
            {
                AddToProject(project, projectFile, written);
            }
        }

        /// <summary>
        /// True where the modifiers make a member public
        /// </summary>
        private static bool IsPublic(SyntaxTokenList modifiers)
        {
            return modifiers.Any(SyntaxKind.PublicKeyword);
        }

        /// <summary>
        /// The text of the fixture for one class
        /// </summary>
        private static string FixtureText(ClassDeclarationSyntax classDeclaration, string className)
        {
            var lines = new List<string> { "[TestFixture]", "public class " + className + "Test", "{" };

            IEnumerable<string> methodNames = classDeclaration.Members.OfType<MethodDeclarationSyntax>()
                .Where(method => IsPublic(method.Modifiers))
                .Select(method => method.Identifier.Text)
                .Distinct();

            foreach (string methodName in methodNames)
            {
                if (lines.Count > 3)
                {
                    lines.Add(string.Empty);
                }

                lines.Add("    [Test]");
                lines.Add("    public void " + methodName + "Test()");
                lines.Add("    {");
                lines.Add("        Assert.Fail(\"" + className + "." + methodName + " is not tested yet.\");");
                lines.Add("    }");
            }

            lines.Add("}");

            string namespaceName = string.Join(".", classDeclaration.Ancestors().OfType<BaseNamespaceDeclarationSyntax>()
                .Reverse()
                .Select(declaration => declaration.Name.ToString()));

            var text = new StringBuilder("using NUnit.Framework;" + Environment.NewLine + Environment.NewLine);

            if (namespaceName.Length == 0)
            {
                lines.ForEach(line => text.AppendLine(line));
            }
            else
            {
                text.AppendLine("namespace " + namespaceName).AppendLine("{");
                lines.ForEach(line => text.AppendLine(line.Length == 0 ? line : "    " + line));
                text.AppendLine("}");
            }

            return text.ToString();
        }

        /// <summary>
        /// Add each test file beside the project's Compile items, unless it is listed already; a
        /// project that lists no Compile item is left unchanged
        /// </summary>
        private static void AddToProject(XDocument project, string projectFile, List<string> testFiles)
        {
            XNamespace ns = project.Root.Name.Namespace;
            List<XElement> compileItems = project.Descendants(ns + "Compile").Where(item => item.Attribute("Include") != null).ToList();

            if (compileItems.Count == 0)
            {
                return;
            }

            string projectFolder = Path.GetDirectoryName(Path.GetFullPath(projectFile));
            XElement last = compileItems[compileItems.Count - 1];
            bool changed = false;

            foreach (string testFile in testFiles)
            {
                string include = Path.GetRelativePath(projectFolder, Path.GetFullPath(testFile));

                if (compileItems.Any(item => item.Attribute("Include").Value.Replace('\\', '/') == include.Replace('\\', '/')))
                {
                    continue;
                }

                XElement item = new XElement(ns + "Compile", new XAttribute("Include", include));
                last.AddAfterSelf(item);
                last = item;
                compileItems.Add(item);
                changed = true;
            }

            if (changed)
            {
                project.Save(projectFile);
            }
        }
    }
}
