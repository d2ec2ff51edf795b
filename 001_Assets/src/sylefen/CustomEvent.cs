/*
 * Nested static classes hold compile-time integer constants and no state.
 */
namespace sylefen
{
    // FireCustomEvent.type values
    public static class CustomEvent
    {
        public static class Type
        {
            public const int ROLE_SELECT = 84;
        }
    }

}
