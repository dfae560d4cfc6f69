namespace VideoConverter3
{
    /// <summary>
    /// One job of a conversion: a file, a DVD title or a DVD chapter. The identifier ties the job
    /// back to the list entry it came from.
    /// </summary>
    interface IFileDataConvert
    {
        int UniqueIdentifier { get; }
    }
}
