/*
 * Carries an IIS application pool's name, pipeline mode and CLR version as strings, next to the
 * ApplicationPool object itself.
 */
namespace PelraVex.Model
{
    using Microsoft.Web.Administration;

    internal class AppPoolItem
    {
        public string Name { get; set; }

        public string PipelineMode { get; set; }

        public string NetClrVersion { get; set; }

        public ApplicationPool Obj { get; set; }
    }
}
