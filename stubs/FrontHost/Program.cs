// The start: the stand-in host tries to load the plugin behind its licence check.
using System;
using Stubs;

new FrontHost(Console.Out, args[0], args[1], args[2]).Load(typeof(Plugin.EntryPoint));
