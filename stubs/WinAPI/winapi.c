/* Stand-in for the Windows window calls (user32.dll, kernel32.dll) that Common.WinAPI makes; under
 * Mono, Common.dll.config maps those imports to this library. It answers as Windows does for a
 * process with no console window and windows it cannot show. */
void *GetConsoleWindow(void) { return 0; }

int ShowWindow(void *window, int command) { return 0; }

int SetForegroundWindow(void *window) { return 0; }
