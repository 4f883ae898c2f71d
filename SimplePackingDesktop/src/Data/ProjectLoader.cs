/*
 * Builds a Project from project.xml in the current project directory, loading it through the
 * shared fonts service and refreshing that service before returning the project.
 */
using Common;
using SimplePackingDesktop.Misc;
using System.IO;

namespace SimplePackingDesktop.Data
{
    public class ProjectLoader
    {
        public static Project LoadProject()
        {
            var projectFileName = Path.Combine(Utils.CurrentProjectDir, "project.xml");
            // загружаем файл проекта
            var project = new Project();
            project.Load(projectFileName, Program.FontsService);
            Program.FontsService.Refresh();
            return project;
        }
    }
}
