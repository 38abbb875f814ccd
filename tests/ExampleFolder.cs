using System;
using System.IO;

namespace Tests
{
    /// <summary>
    /// A copy of the README example's input files (010_WorkflowCli/example) in a folder of its own.
    /// </summary>
    public abstract class ExampleFolder : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "workflow-" + Guid.NewGuid().ToString("N"));

        protected ExampleFolder()
        {
            var example = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "010_WorkflowCli", "example");
            Directory.CreateDirectory(_folder);
            foreach (var file in Directory.GetFiles(example))
            {
                File.Copy(file, Path.Combine(_folder, Path.GetFileName(file)));
            }
        }

        public void Dispose() => Directory.Delete(_folder, true);

        protected string InFolder(string name) => Path.Combine(_folder, name);
    }
}
