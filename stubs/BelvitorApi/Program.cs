// Stand-in for the belviTor API server, its hubs and a Zebra printer; see BelvitorApiServer.
BelvitorApi.BelvitorApiServer.Create(args).Run();
