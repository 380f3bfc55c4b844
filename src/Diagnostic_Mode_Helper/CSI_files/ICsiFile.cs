/*
 * Contract by which every collected item writes itself into the archive.
 */
using OSL_Persist;

namespace CrashSceneInvestigator.CSI_files
{
    public interface ICsiFile
    {
        void AddToArchive(SampleBag archive, TempFileHelper tempFileHelper);
    }
}
