// Phone stand-in: the start. Sets up the phone as MainActivity would, loads the app and runs the
// screen on stdin/stdout, one command a line, until the input ends. After each command the phone
// waits until the app has settled and prints the screen; elements a user can act on are numbered.
//   tap <n> | tap <text>   press a button, link, list item, swipe action or menu item; answers an
//                          open dialog (alert, action sheet, fingerprint) by choice number or text
//   type <n> <text>        write in an entry or editor (focus, text, Completed, unfocus)
//   toggle <n>             flip a switch or checkbox
//   pull                   pull to refresh the list on screen
//   swipe left|right       next/previous page of the carousel on screen
//   back                   the hardware back key (also cancels an open dialog)
//   push <json>            open a push notification whose additional data is the JSON object
//   scan <code>            the camera of a scanner page reads the code
//   screen                 print the screen again
//   wait [seconds]         let time pass, then print the screen
using System;
using System.Text;

namespace PhoneStandIn
{
    static class Program
    {
        static int Main()
        {
            Console.OutputEncoding = Encoding.UTF8;
            var output = Console.Out;
            using (var phone = Phone.Start(output))
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    phone.Do(line);
            }
            return 0;
        }
    }
}
