namespace ValroNex.UI
{
    public class WindowOptions
    {
        public object Data { get; set; }
        public bool IsTransparentBlackout { get; set; }
        public bool CloseOnClick { get; set; }
        public float BlackoutOpacity { get; set; } = 0.7f;

        public static WindowOptions Default
        {
            get { return new WindowOptions(); }
        }

        public static WindowOptions TransparentBlackout
        {
            get { return new WindowOptions { IsTransparentBlackout = true }; }
        }
    }
}
