    /// <summary>
    /// Holds two static strings that are decoded when the class is first used.
    /// </summary>
    sealed class PresetIds
    {
        public static string DefaultValue = StringDecoder.Decode(1912866594); 
        
        public static string AlternateValue = StringDecoder.Decode(1912866649);

    }
