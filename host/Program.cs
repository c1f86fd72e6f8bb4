// The phone's part, and no more: starts the platform stand-in, creates App, and hands the platform the touches
// read from standard input.
using System;
using Xamarin.Forms.Platform;

var phone = new Phone(Console.Out);
phone.Start(() => new DormeNex.App());
phone.Run(Console.In);
