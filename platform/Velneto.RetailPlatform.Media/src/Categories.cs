namespace Velneto.RetailPlatform.Media
{
    /// <summary>The kind of text on a screen; it chooses the font.</summary>
    public enum TextCategory
    {
        /// <summary>
        /// GetFontForCategory sizes fonts by member name. Names starting with "Heading" or "Header"
        /// get 18, names containing "Small" get 9, and the rest get 12. So SmallButton is 9,
        /// HeadingLarge is 18 and LabelTitle is 12. Renaming a member can change its size.
        /// </summary>
        None, NONE, Unspecified, Default, DefaultControlText, Normal, Text, General, GeneralText, FreeForm,
        Body, Common, Control, DatabaseDefined, DbText, Hidden, Foreground, Value, FieldData, Name, Product,
        Panel, Primary, Small, Status, Wait, Error, Message, Legal, Callout, Caption, Keypad, NumberSmall,
        Label, LabelTitle, FormLabel, ListHeader, TableColumnHead, TableField, TabSubTitle,
        Header, Heading, HeadingLarge, HeadingMedium, LargeTextMessage, GenericParagraph,
        InstructionText, InstructionalText, Instructions, SignInInstructions,
        Button, Button2, Buttons, buttonDefault, ButtonText, ButtonCaption, ButtonLabel, ButtonSmall, SmallButton,
        ButtonPlatform, ButtonPlatformLabel, FontButtonText, MajorPushButton, AreaButton, SetupScreenButton,
        NavigationButtonFont, Navigation, ActionTextActive, ActionTextDisabled,
        Setup, SetupInputField, FontFormHealthChecks, PrinterItemFont,
        ImageCellFilename, ImageCellPleaseWait, PhotoBookImageCellAlbumText, PhotoBookTNAlbumText,
        PM_MMGGroupInfo, PM_MMGGroupName, PM_MMGGroupTitle, TRACK_1_MSG
    }

    /// <summary>The sound a control plays when used.</summary>
    public enum AudioCategory
    {
        /// <summary>
        /// Button and button are separate members.
        /// </summary>
        None, Button, button, StandardButton, Interface, MinimumQuantity, Navigation, Select
    }

    /// <summary>The state of a button whose graphic is asked for.</summary>
    public enum ButtonGraphicType
    {
        /// <summary>
        /// GetButtonPath puts the member name into the file name, for example "Ok.Pressed.png", so
        /// renaming a member changes the file it looks for.
        /// </summary>
        Default, Normal, Pressed, PressedDown, Disabled
    }
}
