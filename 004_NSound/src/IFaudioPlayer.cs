using System.IO;
using System.Linq;

namespace NSound
{
   /// <summary>
   /// A generic interface to implement real-time playing of audio through the 
   /// audio card's daccs
   /// </summary>
   internal interface IFaudioPlayer
   {
      /// <summary>
      /// Initializes the player to start playing from a file given an absolute file locaton
      /// </summary>
      /// <param name="fileName">
      /// The aboslute path to the file to play
      /// </param>      
      void Load(string fileName);
      /// <summary>
      /// Loads from an open stream instead of a path, for audio that is not on disk.
      /// </summary>
      void Load(Stream fileStream);
      
      /// <summary>
      /// Plays the loaded audio file through the audio card.
      /// </summary>
      void Play();

      /// <summary>
      /// Plays the loaded audio and starts again from the beginning each time it reaches the end.
      /// </summary>
      void PlayLooping();
      
      /// <summary>
      /// Halts playback while keeping the loaded audio, unlike Stop.
      /// </summary>
      void Pause();

      /// <summary>
      /// Stops playing audio through the audio card.
      /// </summary>
      void Stop();
   }
}
