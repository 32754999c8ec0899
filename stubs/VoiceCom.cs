// Stand-in for the COM voice types SpeechEngine names: the members it calls, nothing more. No COM
// object can be made here; SpeechEngine catches that when it tries.
using System;

[Flags]
public enum SpeakFlags
{
    SVSFDefault = 0,
    SVSFlagsAsync = 1,
    SVSFPurgeBeforeSpeak = 2
}

public interface VoiceToken
{
}

public interface IProviderResolver
{
    string ProviderName { get; }
    string Resolve(string name);
}

public interface IItemCollection
{
    int Count { get; }
    VoiceToken GetItem(int index);
}

public interface IVoiceCom
{
    void lb();
}

public interface VoiceProvider : IVoiceCom
{
    VoiceToken ajf { get; set; }
    int ajg { get; set; }
    IItemCollection la(string required, string optional);
    int la(string text, SpeakFlags flags);
    void la();
}
