// The COM client's part: example <host:port> <user> <sql>
using System;
using KGnPmrepBD;

KGnPmrep server = new KGnPmrep();
server.Set_Appserver(args[0], "KGnPmrepWCF");
// A return of 1 means failure, with the reason in error; a failed login ends the program with exit
// status 1.
if (server.ProgramLogin(new object[] { args[1] }, out object login, out string error) == 1)
{
    Console.WriteLine(error);
    return 1;
}
// Each row prints tab-separated; an SQL error is printed, yet the exit status stays 0.
if (server.EjecutarSQL(new object[] { args[2] }, out object rows, out error) == 1)
    Console.WriteLine(error);
else
    foreach (object[] row in (object[])rows)
        Console.WriteLine(string.Join("\t", row));
server.Dispose();
return 0;
