using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using MeldaLor;
using RecorderStandIn;
using Xunit;

namespace DorriTor.Tests
{
    /// <summary>
    /// Tests in this collection run one at a time because Android.App.Application.DataRoot is
    /// static, and parallel tests would switch each other's data folder.
    /// </summary>
    [CollectionDefinition("AppData", DisableParallelization = true)]
    public class AppDataCollection : ICollectionFixture<AppDataFixture> { }

    // Starts the app's logic as SightApplication.OnCreate does, with the stand-in's data root in a temp folder.
    public sealed class AppDataFixture : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "dorritor-tests-" + Guid.NewGuid().ToString("N"));
        public readonly MxApplication App;

        public AppDataFixture()
        {
            // DataRoot is static, so this setting also holds for every later test that does not
            // replace it.
            Android.App.Application.DataRoot = Root;
            App = new MxApplication();
        }

        // A first start on a new data folder: the helper is built again from Context.FilesDir/DBStorage.
        public MxSightDBHelper freshDatabase(Action<string> seedDbStorage = null)
        {
            // Each call gets a new subfolder of Root, so Dispose removes it together with Root.
            Android.App.Application.DataRoot = Path.Combine(Root, Guid.NewGuid().ToString("N"));
            // Seeding runs before freshProcess, so the files are in place when the helper is built
            // again.
            seedDbStorage?.Invoke(Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "DBStorage"));
            TestApp.freshProcess();
            return MxSightDBHelper.sharedInstance;
        }

        public void Dispose()
        {
            // Only IOException is swallowed, so files still in use do not fail the run; other
            // errors still propagate.
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }

    internal static class TestApp
    {
        // As a new process: the previous test's app ends its device connections, and the DB helper is built again from the data folder.
        public static void freshProcess()
        {
            MxApplication.mSharedInstance?.mPoolManager?.dispose();
            // If this private field is renamed, GetField returns null and SetValue throws
            // NullReferenceException.
            typeof(MxSightDBHelper).GetField("sharedinstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        // The app's logic as SightApplication.OnCreate starts it, on a new data folder: a fresh DB, then MxApplication.init().
        public static MxApplication start()
        {
            // This folder is not under any fixture Root, and nothing here deletes it.
            Android.App.Application.DataRoot = Path.Combine(Path.GetTempPath(), "dorritor-tests-" + Guid.NewGuid().ToString("N"));
            freshProcess();
            MxApplication app = new MxApplication();
            app.init();
            return app;
        }
    }

    // The app started by the host on a new data folder, with the in-process recorder added through the device form.
    public abstract class RecorderHostTests : IDisposable
    {
        protected readonly string mData = Path.Combine(Path.GetTempPath(), "dorritor-test-" + Guid.NewGuid().ToString("N"));
        protected readonly ConcurrentQueue<string> mRecorderLog = new ConcurrentQueue<string>();
        protected readonly Recorder mRecorder;
        protected readonly AndroidHost.Host mHost;

        protected RecorderHostTests(string activity, params string[] extras)
        {
            TestApp.freshProcess();
            // Port 0 lets the system choose a free port; Start writes the bound port back to Port,
            // which addDevice then uses. HttpPort -1 skips the DNS service.
            mRecorder = new Recorder { Port = 0, HttpPort = -1, Log = mRecorderLog.Enqueue };
            mRecorder.Start();
            mHost = new AndroidHost.Host(TextWriter.Null) { DataDir = mData };
            mHost.Launch(activity, extras);
            HostSteps.addDevice(mHost, mRecorder.Port);
        }

        public void Dispose()
        {
            mHost.Stop();
            mRecorder.Stop();
            try { Directory.Delete(mData, true); } catch (IOException) { }
        }
    }

    internal static class HostSteps
    {
        // Adds the recorder on 127.0.0.1:port through the device form, as a user does from the device list.
        public static void addDevice(AndroidHost.Host host, int port)
        {
            foreach (string step in new[] { "tap ivAddBtn", "type ed_name Shop", "type ed_host 127.0.0.1", "type ed_port " + port,
                "type ed_username admin", "type ed_password admin", "tap toolbarActionButton", "wait 1500" })
                host.Do(step);
        }
    }
}
