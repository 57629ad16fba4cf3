using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example does, each time from a clean slate: every static field of the game
// and the engine back to its first value. The mediation address reaches a server on this machine
// through http_proxy; it answers `mediation`, or 404 when that is null.
static class Game
{
    public static string mediation;
    public static StringWriter log;

    static Game()
    {
        TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
        new Thread(() => {
            while(true) using(TcpClient client = server.AcceptTcpClient())
            {
                NetworkStream stream = client.GetStream();
                string request = "";
                while(!request.EndsWith("\r\n\r\n")) request += (char)stream.ReadByte();
                string body = mediation ?? "";
                byte[] answer = Encoding.ASCII.GetBytes((mediation == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK") + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body);
                stream.Write(answer, 0, answer.Length);
            }
        }) { IsBackground = true }.Start();
    }

    public static void Reset()
    {
        Type[] types = new[] { typeof(BackBone), typeof(GameObject) }.SelectMany(a => a.Assembly.GetTypes()).Where(t => !t.Name.Contains('<')).ToArray();
        foreach(Type t in types) RuntimeHelpers.RunClassConstructor(t.TypeHandle);
        foreach(Type t in types)
            foreach(FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if(!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
        foreach(Type t in types.Where(t => t.TypeInitializer != null))
        {
            DynamicMethod initializer = new DynamicMethod("Reinitialize", null, null, t, true);
            ILGenerator il = initializer.GetILGenerator();
            il.Emit(OpCodes.Call, t.TypeInitializer);
            il.Emit(OpCodes.Ret);
            initializer.Invoke(null, null);
        }
        mediation = null;
        Console.SetOut(log = new StringWriter());
    }

    // Builds the scene and steps the frames; fresh: false keeps what the test set before.
    public static ImageComposer Start(int frames = 1, bool fresh = true)
    {
        if(fresh) Reset();
        ImageComposer composer = Scene.Build();
        Frames(frames);
        return composer;
    }

    public static void Frames(int count, float seconds = 1 / 60f)
    {
        for(int i = 0; i < count; i++) Engine.Frame(seconds);
    }

    // Steps frames until done, for what waits on the network.
    public static void Until(Func<bool> done)
    {
        for(int i = 0; i < 500 && !done(); i++)
        {
            Engine.Frame(1 / 60f);
            Thread.Sleep(10);
        }
        Assert.True(done());
    }
}
