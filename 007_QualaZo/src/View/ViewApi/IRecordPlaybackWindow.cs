/*
 * Declares the recording player: it opens with a title, a size and a RecordingsCollection, plays a
 * path, and raises OnPlayRecord with a string.
 */
using System;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Actions;

namespace QualaZo.View.ViewApi
{
    public interface IRecordPlaybackWindow
    {
		void PlayPath(string path);
        void ShowPlaybackWindow(string title, int width, int height, RecordingsCollection recordings);

        event EventHandler<DataEventArgs<string>> OnPlayRecord;
    }
}
