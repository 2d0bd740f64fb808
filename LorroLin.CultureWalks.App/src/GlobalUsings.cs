// The namespaces that the view files written against a project-wide import list rely on.
global using System;
global using System.Collections.Generic;
global using System.Linq;
global using System.Threading.Tasks;
global using LorroLin.CultureWalks.App.Services;
global using WelbeBex.Xplat.UI;
global using WelbeBex.Xplat.UI.Droid;
global using LorroLin.CultureWalks.App.Views;
global using Android.Views;
global using DroidExtensions = WelbeBex.Xplat.UI.Droid.DroidExtensions;
global using MapExpressions = LorroLin.CultureWalks.App.Models.MapExpressions;
