// Stand-in for System.Speech.Synthesis, which Mono does not have. SpeechSynthesizer lists one
// voice, SpeakAsync writes the text to standard output, and the other members keep their state.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace System.Speech.Synthesis
{
    public enum VoiceGender
    {
        NotSet,
        Male,
        Female,
        Neutral
    }

    public sealed class VoiceInfo
    {
        public string Name { get; internal set; }
        public VoiceGender Gender { get; internal set; }
    }

    public sealed class InstalledVoice
    {
        public VoiceInfo VoiceInfo { get; internal set; }
    }

    public sealed class SpeechSynthesizer
    {
        private readonly List<InstalledVoice> voices = new List<InstalledVoice>
        {
            new InstalledVoice { VoiceInfo = new VoiceInfo { Name = "Stand-in Voice", Gender = VoiceGender.Neutral } }
        };

        public int Volume { get; set; } = 100;
        public string SelectedVoice { get; private set; }

        public ReadOnlyCollection<InstalledVoice> GetInstalledVoices()
        {
            return voices.AsReadOnly();
        }

        public void SelectVoice(string name)
        {
            if (voices.Find(v => v.VoiceInfo.Name == name) == null)
            {
                throw new ArgumentException("No voice named " + name);
            }
            SelectedVoice = name;
        }

        /// <summary>
        /// Prints the text to standard output. System.Speech would speak it aloud.
        /// </summary>
        public void SpeakAsync(string text)
        {
            Console.Out.WriteLine("speak: " + text);
            Console.Out.Flush();
        }

        /// <summary>
        /// Does nothing in this stub; System.Speech cancels queued speech here.
        /// </summary>
        public void SpeakAsyncCancelAll()
        {
        }
    }
}
