namespace VideoConverter3
{
    /// <summary>
    /// A DVD chapter to convert: StartTime to StopTime within its title, in seconds, narrowed by
    /// the cuts.
    /// </summary>
    class FileDataDVDChapterConvert : IFileDataConvert
    {
        public int UniqueIdentifier { get; set; }

        public FileDataDVDTitleConvert Parent;

        public string FileName;

        public double StartCut;

        public double StopCut;

        public double StartTime;

        public double StopTime;
    }
}
