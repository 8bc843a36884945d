/*
 * Stand-in for the user32 entry that Mono lacks: FlashWindowEx.
 *
 * Mini-CalreRel flashes its taskbar button through user32!FlashWindowEx when it wants the user's
 * attention (a mention of our nick, an invite, a de-op, a private action). Under Mono on Linux
 * there is no such entry, and the call would throw EntryPointNotFoundException inside the IRC
 * handlers. The taskbar belongs to the desktop, not to this program, so this stand-in does
 * nothing and reports success. The program's App.config maps only this entry of user32.dll here;
 * SendMessage stays on Mono's own library.
 */

typedef struct {
    unsigned int cbSize;
    void *hwnd;
    unsigned int dwFlags;
    unsigned int uCount;
    unsigned int dwTimeout;
} FLASHWINFO;

int FlashWindowEx(FLASHWINFO *pfwi)
{
    (void)pfwi;
    return 1;
}
