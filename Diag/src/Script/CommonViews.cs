/*
 * A command that registers the standard diagnostic views. OnExecute builds each view and enqueues
 * it in a fixed order: grids over command, command log, view and map records, then a file
 * explorer, two archive lists that differ by database type, facts, informations and the tool's own
 * log file. Most views are tied to the current command through SdCmdId. Each property builds a new
 * view object on every read.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using Diag.Database.Models.DalreLin;
using Diag.Lib;
using Diag.Database;

namespace Diag.Script
{
    public class CommonViews : DbWriteCmd
    {
        public override string NameSpace => new ObjectName().Namespace;
        protected override string InitialTitle => "Collecting Common Views";

        protected override CmdResult OnExecute(UserData userData, Message message)
        {
            Enqueue(CmdsView.AsSdView(SdCmdId));
            Enqueue(CmdsLogView.AsSdView(SdCmdId));
            Enqueue(SdView.AsSdView(SdCmdId));
            Enqueue(SdMapView.AsSdView(SdCmdId));
            // The file explorer, facts and informations views are converted without SdCmdId,
            // unlike the others.
            Enqueue(new ViewDirExplorer("File Explorer\\All").AsSdView());
            Enqueue(ArchivedFilesView.AsSdView(SdCmdId));
            Enqueue(ArchivedTraceSessionView.AsSdView(SdCmdId));
            Enqueue(new ViewFacts("Facts").AsSdView());
            Enqueue(new ViewInformations("Informations").AsSdView());
            Enqueue(GetFilesLog().AsSdView(SdCmdId));
            return CmdResult.Ok();
        }

        /// <summary>
        /// Grid over SdCmd records with one column per listed property; each column passes the
        /// property name as both arguments.
        /// </summary>
        private ViewDbDataGrid CmdsView
        {
            get
            {
                return new ViewDbDataGrid("Applications\\Diagnostic Tool\\Cmds") {
                    DbQuery   = new DbRealmQuery( typeof(SdCmd) ) {
                        Columns = new List<DbColumn>()
                        {
                            new DbColumn( nameof(SdCmd.Id ), nameof(SdCmd.Id )),
                            new DbColumn( nameof(SdCmd.ScanId ), nameof(SdCmd.ScanId )),
                            new DbColumn( nameof(SdCmd.Status ), nameof(SdCmd.Status )),
                            new DbColumn( nameof(SdCmd.Started ), nameof(SdCmd.Started )),
                            new DbColumn( nameof(SdCmd.Completed ), nameof(SdCmd.Completed )),
                            new DbColumn( nameof(SdCmd.Seconds ), nameof(SdCmd.Seconds )),
                            new DbColumn( nameof(SdCmd.CompletedStatus ), nameof(SdCmd.CompletedStatus )),
                            new DbColumn( nameof(SdCmd.CompletedMessage ), nameof(SdCmd.CompletedMessage )),
                            new DbColumn( nameof(SdCmd.NameSpace ), nameof(SdCmd.NameSpace )),
                            new DbColumn( nameof(SdCmd.Name ), nameof(SdCmd.Name )),
                            new DbColumn( nameof(SdCmd.Product ), nameof(SdCmd.Product )),
                            new DbColumn( nameof(SdCmd.Unique ), nameof(SdCmd.Unique )),
                            new DbColumn( nameof(SdCmd.Source ), nameof(SdCmd.Source ))
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Grid over SdCmdLog records. As in CmdsView each column repeats its property name, except
        /// ErrorMessage, which gets "Error Message" as its second argument.
        /// </summary>
        private ViewDbDataGrid CmdsLogView
        {
            get
            {
                return new ViewDbDataGrid("Applications\\Diagnostic Tool\\Cmds Log") {
                    DbQuery   = new DbRealmQuery( typeof(SdCmdLog) ) {
                        Columns = new List<DbColumn>()
                        {
                            new DbColumn( nameof(SdCmdLog.Time), nameof(SdCmdLog.Time)),
                            new DbColumn( nameof(SdCmdLog.SdCmdId), nameof(SdCmdLog.SdCmdId)),
                            new DbColumn( nameof(SdCmdLog.ScanId), nameof(SdCmdLog.ScanId)),
                            new DbColumn( nameof(SdCmdLog.Type), nameof(SdCmdLog.Type)),
                            new DbColumn( nameof(SdCmdLog.IsViewError), nameof(SdCmdLog.IsViewError)),
                            new DbColumn( nameof(SdCmdLog.Product), nameof(SdCmdLog.Product)),
                            new DbColumn( nameof(SdCmdLog.Source), nameof(SdCmdLog.Source)),
                            new DbColumn( nameof(SdCmdLog.Message), nameof(SdCmdLog.Message)),
                            new DbColumn( nameof(SdCmdLog.ErrorMessage), "Error Message"),
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Points an editor view at the current log file by file name only, dropping the directory.
        /// If building the archive-backed item throws, the exception is logged and the simpler
        /// constructor with the name and IdDbType.True is used instead.
        /// </summary>
        private ViewEditorItem GetFilesLog()
        {
            var fileName = Path.GetFileName(LogFile.Current.Filename);
            try
            {
                // The archive entry uses the file name for both ArchivePath and Path and splits it
                // into Name and Extension, so "app.log" gives "app" and ".log". Its
                // EncodingTypeStr comes from SdArchiveEncoding.TextN.
                return new ViewEditorItem("Applications\\Diagnostic Tool\\Files\\Log",
                                          new SdArchiveNonDb() {
                                              ArchivePath = fileName,
                                              Path = fileName,
                                              EncodingTypeStr = SdArchiveEncoding.TextN.ToString(),
                                              Name = Path.GetFileNameWithoutExtension(fileName),
                                              Extension = Path.GetExtension(fileName)
                                          });
            }
            catch (Exception e)
            {
                LogFile.Current.Write(e);
            }

            // Reached only after an exception above, because the try block returns on success.
            return new ViewEditorItem("Applications\\Diagnostic Tool\\Files\\Log",
                                       fileName,
                                       ViewEditorItem.IdDbType.True);
        }

        /// <summary>
        /// Grid over SdMap records. Its columns use the one-argument DbColumn, except
        /// ProductShortName and MapTypeStr, which are given "Short Name" and "Type".
        /// </summary>
        private ViewDbDataGrid SdMapView
        {
            get
            {
                return new ViewDbDataGrid("Applications\\Diagnostic Tool\\SdMap") {
                    DbQuery   = new DbRealmQuery( typeof(SdMap) ) {
                        Columns = new List<DbColumn>()
                        {
                            new DbColumn( nameof(SdMap.Id) ),
                            new DbColumn( nameof(SdMap.Name) ),
                            new DbColumn( nameof(SdMap.ProductShortName), "Short Name" ),
                            new DbColumn( nameof(SdMap.MapTypeStr), "Type" ),
                            new DbColumn( nameof(SdMap.Value) ),
                        }
                    }
                };
            }
        }
        /// <summary>
        /// Grid over SdView records with the Id, Path, Type and Data columns.
        /// </summary>
        private ViewDbDataGrid SdView
        {
            get
            {
                return new ViewDbDataGrid("Applications\\Diagnostic Tool\\Views") {
                    DbQuery   = new DbRealmQuery( typeof(SdView) ) {
                        Columns = new List<DbColumn>()
                        {
                            new DbColumn( nameof(SdView.Id), nameof(SdView.Id)),
                            new DbColumn( nameof(SdView.Path), nameof(SdView.Path)),
                            new DbColumn( nameof(SdView.Type), nameof(SdView.Type)),
                            new DbColumn( nameof(SdView.Data), nameof(SdView.Data)),
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Both archive views are ViewArchives with Field set to DatabaseTypeStr. They differ only
        /// in their paths and in Value, "FsFile" here and "TraceSession" below.
        /// </summary>
        private ViewArchives ArchivedFilesView => new ViewArchives("File Explorer\\Archived Files")
                                                  {
                                                      Field = nameof(SdArchiveNonDb.DatabaseTypeStr),
                                                      Value = "FsFile",
                                                  };
        private ViewArchives ArchivedTraceSessionView => new ViewArchives("File Explorer\\Archived Trace Sessions")
        {
            Field = nameof(SdArchiveNonDb.DatabaseTypeStr),
            Value = "TraceSession",
        };
    }
}
