// The start: does the phone's part, starts the app as the phone does, and prints the calendar it
// shows first.
using Phone;
using WorkCalendar.Example;

Handset.Start();
Handset.Run(async () => Console.Write(CalendarScreen.Print(await AppStart.OpenAsync())));
