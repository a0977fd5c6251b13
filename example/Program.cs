// Stands in for the COM host (the CAD/CAM program that loads BelvoLio on Windows): it creates
// STNCIToNC, posts one NCI file through ISTNCIToNC and prints the return value.
// Usage: dotnet run --project example -- <file.nci> <post.cfg>
using System;
using BelvoLio;

ISTNCIToNC post = new STNCIToNC();
double travelTime = 0, pierceTime = 0, cutTime = 0;
int rtn = post.PostNCIFileST3(args[0], args[1], ref travelTime, ref pierceTime, ref cutTime, 3, true, true);
Console.WriteLine(rtn);
return rtn;
