/*
 * Declares four event handler delegates, for error, progress, start and stop, each taking a sender
 * and its own event-args type.
 */
namespace Ralbevel.Util
{
    public delegate void MediaConverterErrorEventHandler(object sender, MediaConverterErrorEventArgs e);

    public delegate void MediaConverterProgressEventHandler(object sender, MediaConverterProgressEventArgs e);

    public delegate void MediaConverterStartEventHandler(object sender, MediaConverterStartEventArgs e);

    public delegate void MediaConverterStopEventHandler(object sender, MediaConverterStopEventArgs e);
}
