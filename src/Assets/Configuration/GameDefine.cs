namespace Assets.Configuration {
    // GameDefine for configuring particular game subtype
    public enum GameDefine {
        /// <summary>
        /// Values are implicit, numbered from 0 in declaration order.
        /// </summary>
        ALL_WORLDS_UNLOCKED,
        ALL_CONTENT_UNLOCKED,
        GAME_PONY,
        UNITY_WILDTANGENT,
        UNITY_AMAZON_UNDERGROUND,
        UNITY_AMAZON_REGULAR
    }
}
