// Stand-in for the app's REST back end (Constants' base URL), answering under /api/ on loopback.
// Start: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080 [--seed FILE]
// The seed (seed.json beside the program, or --seed FILE) holds the companies (terms, DBA,
// office address, what they allow, fee items over amount ranges), the users (sign-in name and
// password, home, employer, officer, case, amount due) and the current app versions and store URLs.
// Every item stored is also printed to standard output as one line: STORED <kind> <json>.

Server.ServerHost.Build(args).Run();
