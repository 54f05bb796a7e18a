/*
 * Keeps the game's SQLite database of levels, solutions, stages, products, app settings, per-level
 * player stats and localized text, and keeps it in step with a web server. The constructor copies
 * the bundled database into persistent storage on first run and opens one connection that every
 * query method shares. Each Sync* method posts a last-sync stamp, and its callback stores the
 * server's new stamp under a Version name before applying the returned rows. Gameplay calls such
 * as DidSolveLevel, UnlockLevel and AddTimeSpent write LevelStats rows and flag them uploaded=0.
 * DidLogin overwrites those rows from the server's copy and then resets the player's score from
 * the solved count.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Data;
using UnityEngine;
using SQLite;
using System.Linq;
using System.IO;
using SimpleJSON;
using UnityEngine.Networking;
using DigIt;

/// <summary>
/// Some methods reach the database through GameManager.instance.localDB instead of this instance,
/// so they act on whatever LocalDB the GameManager holds.
/// </summary>
public class LocalDB
{    private SQLiteConnection _connection;
    /// <summary>
    /// File name shared by the bundled copy, the persistent copy and the tmp_ copy made in
    /// SyncLevelsWithStreamingDB.
    /// </summary>
    private string databaseName;
    /// <summary>
    /// Sent with every server request. InsertNewLevel, FindNextLevelByMe and FindPrevLevelByMe run
    /// int.Parse on it, so it must stay numeric. DidLogin replaces it and saves it in PlayerPrefs.
    /// </summary>
    public string user_id = "0";  //will be set to number after login
    /// <summary>
    /// Set by DidLogin from bit value 2 of the server's admin_level.
    /// </summary>
    public bool isAdmin;
    public bool isAnalyst;
    /// <summary>
    /// Starts true in debug builds. DidLogin recomputes it from bit value 1 and forces it true
    /// again in debug builds. When true, preview stages and levels (state 1) are listed as well as
    /// released ones (state 2).
    /// </summary>
    public bool isBetaTester = Debug.isDebugBuild;
    /// <summary>
    /// Filled in by the constructor with a jar:file URL inside the APK. It is read through WWW,
    /// both in the constructor and in SyncLevelsWithStreamingDB.
    /// </summary>
    private string streamingPath;
    private string persistentPath;
    /// <summary>
    /// The constructor sets this to 2 whatever the initializer says. It is sent with the product
    /// sync, sign-in and device token requests.
    /// </summary>
    public int device_type = 1; // 1: iOS, 2: Android
    /// <summary>
    /// Base URL for every endpoint. Endpoint names such as "sync_levels.php" are appended directly,
    /// so the value must end with a slash.
    /// </summary>
    [HideInInspector]
    public string server_url;
    /// <summary>
    /// Stored by DidSignIn when the server sends an alert, and read later by AlertOkTapped when the
    /// alert's OK button calls back.
    /// </summary>
    private JSONNode currentAlert;

    private bool gamecenter_authenticated = false;
    
    /// <summary>
    /// Runs on the calling thread and blocks until the bundled database has been read. It then
    /// opens the persistent copy read-write and runs the Product tier migration. The first two path
    /// assignments are replaced a few lines later by the Android paths.
    /// </summary>
    public LocalDB(string databaseName, string user_id, string server_url_in)
    {
        this.databaseName = databaseName;
        this.user_id = user_id;
        this.server_url = server_url_in;

        streamingPath = string.Format("Assets/StreamingAssets/{0}", databaseName);
        persistentPath = string.Format("{0}/{1}", Application.persistentDataPath, databaseName);

        bool shouldCopyDB = false;
        // Overrides the iOS default from the field initializer.
        device_type = 2; // android

        persistentPath = Application.persistentDataPath + "/" + this.databaseName;
        streamingPath = "jar:file://" + Application.dataPath + "!/assets/" + this.databaseName;

        if (File.Exists(streamingPath))
        {
            Debug.Log("LocalDB: db was NOT in streamingPath");
        }
        else
        {
            Debug.Log("LocalDB: db was in streamingPath");
        }

        Debug.Log("LocalDB: streamingPath:" + streamingPath);
        Debug.Log("LocalDB: PersistentPath:" + persistentPath);



        // The copy happens only when no persistent file exists, so an existing database holding
        // player stats is never overwritten. Bundled content changes reach it through
        // SyncLevelsWithStreamingDB instead.
        if (!File.Exists(persistentPath))
        {
            shouldCopyDB = true;

            
            Debug.Log("LocalDB: db was not in persistentPath, copy now!");
                        
            // Copy Database File
            WWW loadDB = new WWW(streamingPath);
            // Busy-waits on the request. The whole constructor stalls until the bytes are loaded.
            while (!loadDB.isDone) { }
            Debug.Log("LocalDB: db loaded");
            // If nothing is written here, the connection opened below still succeeds, because the
            // Create flag makes SQLite create a new, empty file at persistentPath.
            if (loadDB.bytes != null)
            {

                Debug.Log("LocalDB: bytes:" + loadDB.bytes.Length);
                
                try
                {
                    // FileMode.Create truncates any existing file before the bytes are written.
                    using (var file = new FileStream(persistentPath, FileMode.Create, FileAccess.Write))
                    {
                        file.Write(loadDB.bytes, 0, loadDB.bytes.Length);
                    }
                }
                catch (Exception e)
                {
                    Debug.Log("LocalDB: Copy Fail with Exception " + e.ToString());
                }
            }
            else
            {
                Debug.Log("LocalDB: Could not load DataBase from streaming assets");
            }
            // Logged whether or not the write succeeded.
            Debug.Log("LocalDB: db written");
        }
        else
        {
            Debug.Log("LocalDB: db was found in persistentPath");
        }

        // Open connection to the database.        
        _connection = new SQLiteConnection(persistentPath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create, false);

        // Runs only on a first run. The bundled database's date becomes last_login, so the first
        // SignIn reports that date. DidLogin and DidUploadLevelStats later overwrite it with the
        // server's last_active.
        if(shouldCopyDB)
        {
            PlayerPrefs.SetString("last_login", GameGlobals.streaming_db_date);            
        }
        
        // A tier of 0 on the no_ads row is taken as the sign that the tier values still need
        // setting up. The steps below add the column with a default of 1 and then give each known
        // pack its tier.
        Product no_ads = GetProduct("no_ads");
        if (no_ads.tier == 0)
        {
            // If the column already exists, SQLite rejects this statement. ExecuteNonQuery only
            // logs the error, so the UPDATE statements below still run.
            ExecuteNonQuery("ALTER TABLE Product ADD COLUMN tier INT default 1");
            // After these statements, for example, GetProduct("pack3").tier returns 7 and
            // GetProduct("no_ads").tier returns 3.
            ExecuteNonQuery("UPDATE product SET tier = 3 WHERE product.pack_name = 'no_ads'");
            ExecuteNonQuery("UPDATE product SET tier = 1 WHERE product.pack_name = 'pack1'");
            ExecuteNonQuery("UPDATE product SET tier = 3 WHERE product.pack_name = 'pack2'");
            ExecuteNonQuery("UPDATE product SET tier = 7 WHERE product.pack_name = 'pack3'");
            ExecuteNonQuery("UPDATE product SET tier = 9 WHERE product.pack_name = 'pack4'");
        }
        
    }
    
    /// <summary>
    /// Copies content from the bundled database into the local one. Levels, solutions and stages
    /// are handled in turn. Each section runs only when the bundled Version stamp for that area
    /// differs from GameGlobals.streaming_db_date, and it copies only rows whose last_change is
    /// newer than that date. Rows go through UpdateLevel, UpdateSolution and UpdateStage, which
    /// insert or update as needed.
    /// </summary>
    public void SyncLevelsWithStreamingDB()
    {
        float startTime = Time.time;
        string output = "-----SyncLevelsWithStreamingDB-----\n";
        string sourcePath = string.Format("Assets/StreamingAssets/{0}", databaseName);

        // Rows with last_change after this stamp count as newer than what the local database
        // already holds.
        string date_to_find = GameGlobals.streaming_db_date;

        // SQLite cannot open a file inside the APK, so the bundled database is read with WWW, as
        // in the constructor, and opened from a copy.
        string tmpDbPath = Application.persistentDataPath + "/tmp_" + databaseName;
        WWW loadDB = new WWW(streamingPath);
        while (!loadDB.isDone) { }
        // The file is written even when zero bytes were loaded, so the read-only connection below
        // opens whatever was written.
        File.WriteAllBytes(tmpDbPath, loadDB.bytes);
        if (loadDB.bytes.Length == 0)
        {
            output += "LocalDB: db was NOT in streamingPath\n";
        }

        // Opened read-only, so the bundled copy itself is never changed.
        SQLiteConnection conn = new SQLiteConnection(tmpDbPath, SQLiteOpenFlags.ReadOnly, false);
        string version_last_change;


        // ---- Check Levels
        version_last_change = GetVersion(conn, "levels");
        // When the bundled stamp equals date_to_find, the section is skipped without running a
        // query.
        if (date_to_find != version_last_change)
        {
            output += "Levels Last change: " + date_to_find + " streaming_date:" + version_last_change + "\n";
            output += "Find Levels in streaming newer than: " + date_to_find + "\n";

            // DATETIME on both sides compares the text stamps as dates. For example, a last_change
            // of '2020-05-01 12:00:00' is copied when date_to_find is '2020-04-30 00:00:00'. Only
            // released levels (state 2) are taken.
            var levels = conn.CreateCommand("SELECT * FROM Level WHERE DATETIME(Level.last_change) > DATETIME(?) AND state=2", date_to_find).ExecuteQuery<Level>();
            int update_counter = 0;
            foreach (Level lvl in levels)
            {
                // The last argument marks these rows as uploaded, since they come from shipped
                // content rather than from the player.
                UpdateLevel(lvl.id, lvl.stage_id, lvl.sort_order, lvl.creator, lvl.last_change, lvl.state, lvl.leveldata, 1);
                update_counter++;
            }

            // The local stamp moves to the bundled one only when at least one row was copied.
            if (update_counter > 0)
            {
                UpdateVersion("levels", version_last_change);
                output += "Levels updated: " + update_counter + "\n";
            }
        }

        // ---- Check Solutions
        version_last_change = GetVersion(conn, "solutions");
        if (date_to_find != version_last_change)
        {
            output += "Find Solutions in streaming newer than: " + date_to_find + "\n";

            // SELECT * over the join is mapped onto LevelSolution by column name. Only solutions
            // whose level is released are taken.
            var solutions = conn.CreateCommand("SELECT * FROM LevelSolution INNER JOIN Level ON Level.id=LevelSolution.level_id WHERE Level.state=2 AND DATETIME(LevelSolution.last_change) > DATETIME(?)", date_to_find).ExecuteQuery<LevelSolution>();
            int update_counter = 0;
            foreach (LevelSolution sol in solutions)
            {
                UpdateSolution(sol.level_id, sol.solution, sol.last_change, 1);
                update_counter++;
            }

            if (update_counter > 0)
            {
                UpdateVersion("solutions", version_last_change);
                output += "Solutions updated: " + update_counter + "\n";
            }
        }

        // ---- Check Stages
        version_last_change = GetVersion(conn, "stages");
        if (date_to_find != version_last_change)
        {
            output += "Find Stages in streaming newer than: " + date_to_find + "\n";
            // Stages are taken in any state, unlike levels and solutions.
            var stages = conn.CreateCommand("SELECT * FROM Stage WHERE DATETIME(Stage.last_change) > DATETIME(?)", date_to_find).ExecuteQuery<Stage>();
            int update_counter = 0;
            foreach (Stage stage in stages)
            {
                UpdateStage(stage.id, stage.title, stage.last_change, stage.state, stage.theme_index, stage.stagedata, stage.required_score_to_unlock);
                update_counter++;
            }

            if (update_counter > 0)
            {
                UpdateVersion("stages", version_last_change);
                output += "Stages updated: " + update_counter + "\n";
            }
        }        
        // Runs on the local connection and compacts the file after the updates above.
        ExecuteNonQuery("VACUUM");
        conn.Close();
        // Deleted only after Close, so the file is no longer held open when it is removed.
        File.Delete(tmpDbPath);
        output += "----- Updating the DB took:" + (int)(Time.time - startTime) + " seconds -----";
        Debug.Log(output);
    }
    
    /// <summary>
    /// Posts the request and returns at once. SyncLevelsSucceeded applies the reply later. Debug
    /// builds add state=1 to the form.
    /// </summary>
    public void SyncLevels(string last_sync)
    {        
        WWWFormWithChecksum form = new WWWFormWithChecksum();
        form.AddField("user_id", user_id);        
        if (Debug.isDebugBuild)
        {
            form.AddField("state", 1); // Sync all levels so I can test them
        }
        form.AddField("last_sync", last_sync);
        RSPostServer.Post(server_url + "sync_levels.php", form, SyncLevelsSucceeded);
    }

    /// <summary>
    /// Acts only when error is 0 and status is 1; any other reply changes nothing. The new stamp is
    /// stored before the rows are applied, so it advances even if a row write fails, because
    /// ExecuteNonQuery only logs errors.
    /// </summary>
    private void SyncLevelsSucceeded(JSONNode json, UnityWebRequest www, WWWFormWithChecksum form)
    {
        if (json["error"].AsInt == 0 && json["status"].AsInt == 1)
        {
            string last_sync = json["last_sync"];
            UpdateVersion("levels", last_sync);

            if (Debug.isDebugBuild)
            {
                // When testing I want to force sync everything
                UpdateVersion("levels_in_review", last_sync);
            }
            
            Debug.Log("levels downloaded:" + json["levels"].Count);

            for (int i = 0; i < json["levels"].Count; i++)
            {
                JSONNode lvl = json["levels"][i];
                // id, stage_id, last_change and leveldata are converted through JSONNode's
                // implicit conversions. The final 1 marks each row as uploaded.
                UpdateLevel(lvl["id"], lvl["stage_id"], lvl["sort_order"].AsFloat, lvl["creator"].AsInt, lvl["last_change"], lvl["state"].AsInt, lvl["leveldata"], 1);
            }

            // New levels can make a stage's first level available, so stage unlocks are checked
            // again against the player's current score.
            CheckUnlockStages(GameManager.instance.playerData.score);
        }
    }
    
    /// <summary>
    /// Same request pattern as SyncLevels, sent to the solutions endpoint and answered in
    /// SyncSolutionsSucceeded.
    /// </summary>
    public void SyncSolutions(string last_sync)
    {
        WWWFormWithChecksum form = new WWWFormWithChecksum();
        if (Debug.isDebugBuild)
        {
            form.AddField("state", 1); // Sync all solutions so I can test them
        }
        form.AddField("last_sync", last_sync);
        form.AddField("user_id", user_id);
        RSPostServer.Post(server_url + "sync_solutions.php", form, SyncSolutionsSucceeded);
    }

    /// <summary>
    /// Same rules as SyncLevelsSucceeded: nothing changes unless error is 0 and status is 1, and
    /// the stamp is stored before the rows. No stage unlock check follows a solution sync.
    /// </summary>
    private void SyncSolutionsSucceeded(JSONNode json, UnityWebRequest www, WWWFormWithChecksum form)
    {
        if (json["error"].AsInt == 0 && json["status"].AsInt == 1)
        {
            string last_sync = json["last_sync"];
            UpdateVersion("solutions", last_sync);

            if (Debug.isDebugBuild)
            {
                // When testing I want to force sync everything
                UpdateVersion("solutions_in_review", last_sync);
            }
        
            Debug.Log("solutions downloaded:" + json["solutions"].Count);
            for (int i = 0; i < json["solutions"].Count; i++)
            {
                JSONNode sol = json["solutions"][i];
                // Each solution is inserted or updated by level_id and marked as uploaded.
                GameManager.instance.localDB.UpdateSolution(sol["level_id"].AsInt, sol["solution"], sol["last_change"], 1);
            }
        }
    }
    
    /// <summary>
    /// Posts the stored stages stamp. SyncStagesSucceeded handles the reply.
    /// </summary>
    public void SyncStages(string last_sync)
    {
        WWWFormWithChecksum form = new WWWFormWithChecksum();
        form.AddField("last_sync", last_sync);
        form.AddField("user_id", user_id);
        RSPostServer.Post(server_url + "sync_stages.php", form, SyncStagesSucceeded);
    }

    /// <summary>
    /// A status other than 1 means no stage rows arrive. Local notifications are still rescheduled
    /// for any reply whose error is 0.
    /// </summary>
    private void SyncStagesSucceeded(JSONNode json, UnityWebRequest www, WWWFormWithChecksum form)
    {
        if (json["error"].AsInt == 0)
        {
            if (json["status"].AsInt == 1)
            {
                string last_sync = json["last_sync"];
                UpdateVersion("stages", last_sync);

                for (int i = 0; i < json["stages"].Count; i++)
                {
                    JSONNode stage = json["stages"][i];

                    // required_score_to_unlock comes from the server here, so the unlock check
                    // below uses the new thresholds.
                    UpdateStage(stage["id"], stage["title"], stage["last_change"], stage["state"].AsInt, stage["theme_index"].AsInt, stage["stagedata"], stage["required_score_to_unlock"].AsInt);
                }

                CheckUnlockStages(GameManager.instance.playerData.score);
            }

            RSNotificationManager.instance.ScheduleLocalNotifications();
        }
    }


    /// <summary>
    /// device_type is sent with this request, unlike the other sync requests.
    /// </summary>
    public void SyncProducts(string last_sync)
    {
        WWWFormWithChecksum form = new WWWFormWithChecksum();
        form.AddField("last_sync", last_sync);
        form.AddField("user_id", user_id);
        form.AddField("device_type", device_type);
        RSPostServer.Post(server_url + "sync_products.php", form, SyncProductsSucceeded);
    }

    /// <summary>
    /// Only existing Product rows are changed, matched by pack_name. A pack_name not already in the
    /// table changes nothing, because no INSERT is issued.
    /// </summary>
    private void SyncProductsSucceeded(JSONNode json, UnityWebRequest www, WWWFormWithChecksum form)
    {
        if (json["error"].AsInt == 0 && json["status"].AsInt == 1)
        {
            string last_sync = json["last_sync"];
            UpdateVersion("products", last_sync);
            for (int i = 0; i < json["products"].Count; i++)
            {
                JSONNode product = json["products"][i];
                string pack_name = product["pack_name"];
                string product_id = product["product_id"];
                int solutions = product["solutions"].AsInt;
                int rv = product["rewarded_video"].AsInt;

                // solutions and rewarded_video are ints from AsInt and are written into the SQL
                // text. product_id and pack_name are bound as parameters.
                string query = "UPDATE Product SET product_id=?, solutions=" + solutions + ", rewarded_video=" + rv + " WHERE pack_name=?";
                ExecuteNonQuery(query, product_id, pack_name);
            }
        }
    }


    /// <summary>
    /// One row per sync area (levels, solutions, stages, products, app_config and the *_in_review
    /// names). last_change holds the stamp the server returned for that area.
    /// </summary>
    public class Version
    {
        [PrimaryKey]
        public string name { get; set; }
        public string last_change { get; set; }
    }
    /// <summary>
    /// Returns null when no row has this pack_name.
    /// </summary>
    public Product GetProduct(string pack_name)
    {
        return _connection.Table<Product>().Where(x => x.pack_name == pack_name).FirstOrDefault();
    }
    
    /// <summary>
    /// Looked up by key and language together in GetLocalizationForKey and UpdateLocalization.
    /// </summary>
    public class LocalizationLanguage
    {
        [PrimaryKey]
        public string key { get; set; }
        [PrimaryKey]
        public string language { get; set; }
        public string val { get; set; }
    }

    
    /// <summary>
    /// Mapped onto the Level table; property names are the column names. State 2 levels are listed
    /// for every player and state 1 levels for beta testers. Levels below state 2 count as the
    /// creator's own editable levels in FindNextLevelByMe and FindPrevLevelByMe.
    /// </summary>
    public class Level
    {
        [PrimaryKey]
        public int id { get; set; }
        public int stage_id { get; set; }
        /// <summary>
        /// Orders levels within a stage. Only levels with sort_order of 0 or more can be chosen as
        /// a stage's first level.
        /// </summary>
        public float sort_order { get; set; }
        public int creator { get; set; }
        public string last_change { get; set; }
        public int state { get; set; }
        public string leveldata { get; set; }
        /// <summary>
        /// Set to 0 by InsertNewLevel for locally created levels.
        /// </summary>
        public int uploaded { get; set; }

        public override string ToString()
        {
            return string.Format("[level id: Id={0}, creator={1}]", id, creator);
        }
    }

    /// <summary>
    /// One row per level, keyed by level_id.
    /// </summary>
    public class LevelSolution
    {
        [PrimaryKey] 
        public int level_id { get; set; } // dependant on level
        public string solution { get; set; }
        public string last_change { get; set; }
        public int uploaded { get; set; }
    }
    
    /// <summary>
    /// Mapped onto the Stage table. stagedata holds JSON text that may carry required_app_version
    /// and release_date.
    /// </summary>
    public class Stage
    {
        [PrimaryKey]
        public int id { get; set; }
        public string title { get; set; }
        public string last_change { get; set; }

        public int state { get; set; } // 2 == released, 1==preview, 0==not released
        public int theme_index { get; set; }
        public string stagedata { get; set; }
        public int required_score_to_unlock { get; set; }

        public override string ToString()
        {
            return string.Format("[stage id: Id={0}", id);
        }

        /// <summary>
        /// Returns true only when stagedata names a required_app_version that is higher than the
        /// running app version. An exception while reading the key is logged and counts as no
        /// requirement.
        /// </summary>
        public bool NeedToUpdateAppVersion()
        {
            // Trim removes surrounding whitespace before parsing.
            JSONNode json = JSON.Parse(stagedata.Trim());
            string required_app_version = "";
            try
            {
                required_app_version = json["required_app_version"];
            }
            catch (Exception e)
            {
                Debug.Log("required_app_version was not in json:" + e);
                return false;
            }

            // A missing or empty value means the stage has no version requirement.
            if (required_app_version != null && required_app_version.Length > 0)
            {
                System.Version version_required = new System.Version(required_app_version);
                // System.Version throws on text that is not a dotted number, such as "1.2b".
                System.Version version_current = new System.Version(Application.version);
                // An app version of "1.0" is compared as "1.0.5". System.Version treats a missing
                // component as smaller than any given one, so "1.0" on its own would rank below
                // "1.0.0".
                if(Application.version == "1.0") {
                    version_current = new System.Version("1.0.5");
                }
                // For example, required "1.2.0" against current "1.1.3" compares below zero, so
                // the method returns true. Required "1.1.0" returns false.
                if (version_current.CompareTo(version_required) >= 0)
                {
                    return false;
                }
                Debug.Log("stage " + id + " requires app version:" + required_app_version);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Debug builds treat every stage as released. Otherwise the stage is released once
        /// SecondsTilRelease reaches 0 or below.
        /// </summary>
        public bool IsReleased()
        {
            if(Debug.isDebugBuild)
            {
                return true;
            }
            return SecondsTilRelease() <= 0;
        }

        /// <summary>
        /// Returns 0 when stagedata has no release_date, and always in debug builds. Otherwise it
        /// returns whole seconds from now until the release date.
        /// </summary>
        public int SecondsTilRelease()
        {
            JSONNode json = JSON.Parse(stagedata.Trim());
            if (!json.HasKey("release_date"))
            {
                return 0;
            }
            if (Debug.isDebugBuild)
            {
                return 0;
            }

            // Convert.ToDateTime parses with the current culture. The result is subtracted from
            // DateTime.UtcNow, so the stored date is in effect read as UTC. For example, a date
            // one hour ahead gives 3600, and IsReleased returns false.
            var release_date = System.Convert.ToDateTime((string)json["release_date"]);
            return (int) (release_date - DateTime.UtcNow).TotalSeconds;
        }
    }
    
    /// <summary>
    /// Name/value pairs. SyncAppConfigSucceeded replaces the whole table on each changed sync.
    /// </summary>
    public class app_config
    {
        [PrimaryKey]
        public string prop { get; set; }
        public string val { get; set; }
    }
    public class Product
    {
        [PrimaryKey]
        public string pack_name { get; set; }
        public string product_id { get; set; }
        public int solutions { get; set; }
        public int rewarded_video { get; set; }
        /// <summary>
        /// See the constructor for how the column and its values are set up.
        /// </summary>
        public int tier { get; set; }
    }
    /// <summary>
    /// Result shape for COUNT(*) queries. The SQL alias levelSum must match this property name for
    /// the value to be mapped.
    /// </summary>
    public class LevelSum
    {
        public int levelSum { get; set; }
    }
    /// <summary>
    /// Result shape for the SUM query in GetTotalTimeSpent. The alias must match spentTimeSum.
    /// </summary>
    public class SpentTimeSum
    {
        public float spentTimeSum { get; set; }
    }
    
    
    
    
       
    
    /// <summary>
    /// Creates a level owned by the current user with uploaded set to 0. last_change and leveldata
    /// are left unset. InsertAll fails if the id already exists.
    /// </summary>
    public void InsertNewLevel(int level_id, int stage_id, float sort_order, int state)
    {
        int creator = int.Parse(user_id);
        
        _connection.InsertAll(new[]{
            new Level{id = level_id, stage_id = stage_id, sort_order = sort_order, creator = creator, state=state, uploaded = 0 }
        });
    }    
    
    /// <summary>
    /// Inserts the level if its id is new, otherwise overwrites every column. Server syncs and the
    /// streaming sync both pass uploaded as 1.
    /// </summary>
    public void UpdateLevel(int level_id, int stage_id, float sort_order, int creator, string last_change, int state, string leveldata, int uploaded)
    {
        if (GetLevelForID(level_id) == null)
        {
            // The insert path stores uploaded = 1; only the update path uses the uploaded
            // argument.
            _connection.InsertAll(new[]{
            new Level{id = level_id, stage_id = stage_id, sort_order = sort_order, creator = creator, last_change = last_change, state=state, leveldata = leveldata, uploaded = 1 }
            });
        }
        else
        {
            // Numbers are written into the SQL text, while last_change and leveldata are bound.
            // sort_order uses InvariantCulture, so 2.5 becomes "2.5" even in a locale that writes
            // "2,5", which would break the SQL.
            string query = "UPDATE Level SET " + 
            "stage_id=" + stage_id.ToString() + 
            ", sort_order=" + sort_order.ToString(System.Globalization.CultureInfo.InvariantCulture) + 
            ", creator=" + creator.ToString() + 
            ", last_change=?" +
            ", state=" + state.ToString() +
            ", leveldata=?" +
            ", uploaded=" + uploaded.ToString() +
            " WHERE id=" + level_id.ToString();            
            ExecuteNonQuery(query, last_change, leveldata);
        }
    }

    /// <summary>
    /// Changes only leveldata and the uploaded flag. Unlike UpdateLevel, a missing level is logged
    /// and nothing is inserted.
    /// </summary>
    public void UpdateLevelData(int level_id, string leveldata, int uploaded)
    {
        if (GetLevelForID(level_id) == null)
        {
            Debug.Log("UpdateLevel " + level_id + " was not in db");
            return;
        }

        string query = "UPDATE Level SET leveldata=?, uploaded=" + uploaded + " WHERE id=" + level_id;

        ExecuteNonQuery(query, leveldata);
    }

    /// <summary>
    /// Inserts or updates by level_id. last_change and solution are bound as parameters, and
    /// uploaded is written into the SQL text.
    /// </summary>
    public void UpdateSolution(int level_id, string solution, string last_change, int uploaded)
    {
        if (GetLevelSolution(level_id) == null)
        {
            _connection.InsertAll(new[]{
                new LevelSolution{ level_id = level_id, solution = solution, last_change = last_change, uploaded = uploaded }            
            });
        }
        else
        {
            string query = "UPDATE LevelSolution SET last_change=?, solution=?, uploaded=" + uploaded + " WHERE level_id=" + level_id;            
            ExecuteNonQuery(query, last_change, solution);
        }
    }

    /// <summary>
    /// Inserts the stage if its id is new, otherwise overwrites all columns. Text values are bound
    /// and numbers are written into the SQL text.
    /// </summary>
    public void UpdateStage(int stage_id, string title, string last_change, int state, int theme_index, string stagedata, int required_score_to_unlock)
    {
        if (GetStageForID(stage_id) == null)
        {
            _connection.InsertAll(new[]{
                new Stage{ id = stage_id, title = title, last_change = last_change, state=state, theme_index = theme_index, stagedata = stagedata, required_score_to_unlock = required_score_to_unlock }
            });
        }
        else
        {
            string query = "UPDATE Stage SET title=?, last_change=?, " +
            "state=" + state + ", " +
            "theme_index=" + theme_index + ", " +
            "required_score_to_unlock=" + required_score_to_unlock + ", " +
            "stagedata=? " +
            " WHERE id=" + stage_id;
            ExecuteNonQuery(query, title, last_change, stagedata);
        }
    }
    
    
    /// <summary>
    /// Returns null when no row has this id. Many callers rely on that to choose between insert and
    /// update.
    /// </summary>
    public Level GetLevelForID(int level_id)
    {
        return _connection.Table<Level>().Where(x => x.id == level_id).FirstOrDefault();
    }

    /// <summary>
    /// A missing level falls back to the first level. Leveldata that parses to null gives an empty
    /// LevelData, and a zero level_id inside the data is replaced by the requested id.
    /// </summary>
    public LevelData GetLevelDataForID(int level_id)
    {
        Level level = _connection.Table<Level>().Where(x => x.id == level_id).FirstOrDefault();
        if (level == null)
        {
            Debug.Log("problem, level not found:" + level_id);
            level_id = GameGlobals.first_level_id;
            level = _connection.Table<Level>().Where(x => x.id == level_id).FirstOrDefault();
        }
       
        // JsonUtility fills the LevelData fields from the stored JSON text. A level_id that
        // differs from the requested id is only logged and kept.
        LevelData lvl = JsonUtility.FromJson<LevelData>(level.leveldata);
        if (lvl != null && lvl.level_id != level_id)
        {
            Debug.Log("level_id mismatch:" + level_id + " " + lvl.level_id);
        }
        if (lvl == null)
        {
            lvl = new LevelData(level_id, 0);
        }
        if (lvl.level_id == 0)
        {
            lvl.level_id = level_id;
        }
        return lvl;
    }

    /// <summary>
    /// Returns 0 for a missing level and for any level whose state is not 1 or 2.
    /// </summary>
    public int GetStageIDforLevel(int level_id)
    {
        Level level = GetLevelForID(level_id);
        
        if (level != null)
        {
            if(level.state == 2 || level.state == 1) {
                return level.stage_id;
            }            
        }
        return 0;
    }
    
    public Stage GetStageForID(int stage_id)
    {
        return _connection.Table<Stage>().Where(x => x.id == stage_id).FirstOrDefault();
    }

    /// <summary>
    /// Returns the level with the smallest sort_order above the current one in the same stage. When
    /// there is none and checkNextStage is true, it returns the first level of stage_id + 1,
    /// provided that stage is released (state 2), needs no app update and has reached its release
    /// date. Every other case returns 0.
    /// </summary>
    public int FindNextLevelIDInStage(int level_id, bool checkNextStage)
    {
        Level current_level = GetLevelForID(level_id);

        // find the level with the same stage_id and biggest sort_order
        Level nextLevel = _connection.Table<Level>()
            .Where(x => x.stage_id == current_level.stage_id && x.sort_order > current_level.sort_order && x.id != current_level.id)            
            .OrderBy(x => x.sort_order).FirstOrDefault();

        if (nextLevel == null)
        {
            Debug.Log("solved last level in stage");
            if (!checkNextStage) {
                return 0;
            }

            // The next stage is found by id + 1, so stage ids are expected to be consecutive.
            int next_stage_id = current_level.stage_id + 1;
            Stage nextStage = GetStageForID(next_stage_id);
            if(nextStage == null) {
                return 0;
            }
            if(nextStage.state != 2) {
                return 0;
            }
            // The version check runs before the release check, so a stage that needs an update
            // returns 0 even once it is released.
            if(nextStage.NeedToUpdateAppVersion()) {
                return 0;
            }
            if(!nextStage.IsReleased()) {
                return 0;
            }

            Level first_level_in_next_stage = _connection.Table<Level>()
            .Where(x => x.stage_id == nextStage.id && x.sort_order >= 0)            
            .OrderBy(x => x.sort_order).FirstOrDefault();

            if (first_level_in_next_stage != null)
            {
                return first_level_in_next_stage.id;
            }

            return 0;
        }
        return nextLevel.id;
    }

    /// <summary>
    /// Returns the id of the stage that finishing the player's current level would open, or 0. It
    /// uses sort_order &gt;= current, so another level with the same sort_order still counts as a
    /// next level and gives 0. For example, if the current level is the last one in stage 3 and
    /// stage 4 is released with an unsolved first level, the result is 4.
    /// </summary>
    public int NextStageWillBeUnlocked()
    {
        int current_level_id = GameManager.instance.playerData.level_id;
        Level current_level = GetLevelForID(current_level_id);

        // find the level with the same stage_id and biggest sort_order
        Level nextLevel = _connection.Table<Level>()
            .Where(x => x.stage_id == current_level.stage_id && x.sort_order >= current_level.sort_order && x.id != current_level.id)            
            .OrderBy(x => x.sort_order).FirstOrDefault();
        
        if (nextLevel == null) // Have solved last level in this stage
        {
            Debug.Log("level.stage_id=" + current_level.stage_id);
            // Levels in stage 0 never lead to a next stage.
            if(current_level.stage_id == 0)
            {
                return 0;
            }
            int next_stage_id = current_level.stage_id + 1;
            Debug.Log("next_stage_id=" + next_stage_id);
            Stage nextStage = GetStageForID(next_stage_id);
            if(nextStage == null) {
                return 0;
            }
            // Only preview (1) and released (2) stages qualify, and preview stages only for beta
            // testers.
            if(nextStage.state < 1 || nextStage.state > 2) {
                return 0;
            }
            if(nextStage.state == 1 && !isBetaTester)
            {
                return 0;
            }
            if(nextStage.NeedToUpdateAppVersion()) {
                return 0;
            }
            if(!nextStage.IsReleased()) {
                return 0;
            }


            Level first_level_in_next_stage = _connection.Table<Level>().Where(x => x.stage_id == nextStage.id && x.sort_order >= 0).OrderBy(x => x.sort_order).FirstOrDefault();
            if (first_level_in_next_stage == null)
            {
                return 0;
            }
            // The stage only counts as opening now if its first level is not yet solved.
            LevelStats stats = GetLevelStats(first_level_in_next_stage.id);

            if(stats == null) {
                return next_stage_id; // not having stats = not solved the level.
            } else {
                if(stats.solved == 1) {
                    return 0;
                }
            }
            return next_stage_id;
        }
        return 0;
    }

    /// <summary>
    /// Walks forward by id through the current user's levels below state 2. If there is no later
    /// one, it returns level_id itself, so callers can compare the result with the input to see
    /// whether it moved.
    /// </summary>
    public int FindNextLevelByMe(int level_id)
    {
        int creator_id = int.Parse(user_id);

        // Find next by me (created) level that has not been sent for review or released
        // find the level with the bigest level id and state not 2
        Level nextLevel = _connection.Table<Level>()
            .Where(x => x.creator == creator_id && x.id > level_id && x.state < 2)            
            .OrderBy(x => x.id).FirstOrDefault();

        if (nextLevel == null)
        {
            return level_id;
        }

        return nextLevel.id;
    }

    /// <summary>
    /// Mirror of FindNextLevelByMe: the nearest lower id, or level_id itself when none exists.
    /// </summary>
    public int FindPrevLevelByMe(int level_id)
    {
        int creator_id = int.Parse(user_id);

        // Find older by me (created) level that has not been sent for review or released
        // find the level with the smallest level id and state not 2
        Level prevLevel = _connection.Table<Level>()
            .Where(x => x.creator == creator_id && x.id < level_id && x.state < 2)            
            .OrderByDescending(x => x.id).FirstOrDefault();

        if (prevLevel == null)
        {
            return level_id;
        }

        return prevLevel.id;
    }

    public LevelSolution GetLevelSolution(int level_id)
    {
        return _connection.Table<LevelSolution>().Where(x => x.level_id == level_id).FirstOrDefault();
    }

    /// <summary>
    /// Unlike the other sync requests, this reads its own stamp from the Version table.
    /// </summary>
    public void SyncAppConfig()
    {
        WWWFormWithChecksum form = new WWWFormWithChecksum();
        form.AddField("last_sync", GetVersion("app_config"));
        form.AddField("user_id", user_id);
        RSPostServer.Post(server_url + "sync_app_config.php", form, SyncAppConfigSucceeded);
    }

    /// <summary>
    /// With status 1, the stamp is stored first, then every app_config row is deleted and the
    /// server's pairs are inserted. With any other status the table is kept. DidSyncAppConfig gets
    /// the status whenever error is 0.
    /// </summary>
    private void SyncAppConfigSucceeded(JSONNode json, UnityWebRequest www, WWWFormWithChecksum form)
    {
        if (json["error"].AsInt == 0)
        {
            int status = json["status"].AsInt;
            if (status == 1)
            {
                string last_sync = json["last_sync"];
                
                UpdateVersion("app_config", last_sync);

                
                ExecuteNonQuery("DELETE FROM app_config");

                string query = "INSERT INTO app_config VALUES ";
                List<object> values = new List<object>();
                for (int i = 0; i < json["app_config"].Count; i++)
                {
                    if (i > 0)
                    {
                        query += ",";
                    }

                    query += "(";
                    JSONNode pair = json["app_config"][i];
                    // Each pair adds one placeholder group and two bound values. For example,
                    // three pairs give "VALUES (?,?),(?,?),(?,?)" with six arguments.
                    query += "?,?)";
                    values.Add((string)pair[0]);
                    values.Add((string)pair[1]);
                }
                ExecuteNonQuery(query, values.ToArray());
                Debug.Log("app_config was updated");
            }
            else
            {
                Debug.Log("app_config was up to date");
            }

            GameManager.instance.DidSyncAppConfig(status);
        }
    }

    /// <summary>
    /// A missing prop gives the empty string. IsUpdateAvailableOnIOS relies on that.
    /// </summary>
    public string GetAppConfigString(string prop)
    {
        app_config config = _connection.Table<app_config>().Where(x => x.prop == prop).FirstOrDefault();
        if (config == null)
        {
            return "";
        }
        return config.val;
    }

    /// <summary>
    /// defaultValue is returned only for a missing row. A stored value that is not an integer makes
    /// int.Parse throw.
    /// </summary>
    public int GetAppConfigInt(string prop, int defaultValue = 0)
    {
        app_config config = _connection.Table<app_config>().Where(x => x.prop == prop).FirstOrDefault();
        if (config == null)
        {
            return defaultValue;
        }
        return int.Parse(config.val);
    }

    /// <summary>
    /// Errors are logged and not rethrown, so callers carry on after a failed statement. A call
    /// with just a query string resolves to this overload.
    /// </summary>
    public void ExecuteNonQuery(string query)
    {
        SQLiteCommand cmd = _connection.CreateCommand(query);
        try
        {


            cmd.ExecuteNonQuery();
        }
        catch (Exception e)
        {
            Debug.LogError("MySQL error: " + e);
        }
    }

    /// <summary>
    /// Same as the public overload, but binds args to the ? placeholders in order.
    /// </summary>
    private void ExecuteNonQuery(string query, params object[] args)
    {
        SQLiteCommand cmd = _connection.CreateCommand(query, args);
        try
        {
            cmd.ExecuteNonQuery();
        }
        catch (Exception e)
        {
            Debug.LogError("MySQL error: " + e);
        }
    }

    public void ResetDB()
    {
    }

    /// <summary>
    /// Returns a lazy query, so the table is read each time the result is enumerated.
    /// </summary>
    public IEnumerable<Stage> GetStages()
    {
        if (isBetaTester)
        {
            return _connection.Table<Stage>()
                .Where(x => x.state == 2 || x.state == 1); // releases and preview            
        }
        
        return _connection.Table<Stage>()
                .Where(x => x.state == 2); // released
    }

    /// <summary>
    /// Ordered by sort_order. The filtering matches GetStages, so beta testers also see preview
    /// levels.
    /// </summary>
    public IEnumerable<Level> GetStageLevels(int stage_id)
    {
        if (isBetaTester)
        {
            return _connection.Table<Level>()
            .Where(x => x.stage_id == stage_id && (x.state == 2 || x.state == 1))
            .OrderBy(x => x.sort_order);        
        }

        return _connection.Table<Level>()
            .Where(x => x.stage_id == stage_id && x.state == 2)
            .OrderBy(x => x.sort_order);        
    }
    
    /// <summary>
    /// The name the level plate shows: the level's number in its stage, as the stage's level
    /// cells number it.
    /// </summary>
    public string GetNameOfLevel(int level_id)
    {
        // The level's 1-based position in GetStageLevels order. For example, if the stage lists
        // ids 10, 12 and 15, level 15 gives "3.". A missing level gives "1.", and a level that is
        // filtered out of the list gets one more than the count.
        Level level = GetLevelForID(level_id);
        int number = 1;
        if (level != null)
        {
            foreach (Level stageLevel in GetStageLevels(level.stage_id))
            {
                if (stageLevel.id == level_id)
                {
                    break;
                }
                number++;
            }
        }
        return number + ".";
    }

    /// <summary>
    /// Returns null when the level has no stats row yet. Several callers read null as locked and
    /// unsolved.
    /// </summary>
    public LevelStats GetLevelStats(int level_id)
    {
        return _connection.Table<LevelStats>().Where(x => x.level_id == level_id).FirstOrDefault();
    }

    /// <summary>
    /// Inserts a zeroed row when none exists, so callers always get an object whose level_id has a
    /// row behind it.
    /// </summary>
    public LevelStats GetOrCreateLevelStats(int level_id)
    {

        LevelStats stats = _connection.Table<LevelStats>().Where(x => x.level_id == level_id).FirstOrDefault();

        if (stats == null)
        {
            stats = new LevelStats { level_id = level_id, unlocked = 0, solved = 0 };
            _connection.InsertAll(new[]{
                stats
            });
        }
        return stats;
    }


    /// <summary>
    /// For each visible stage whose threshold the score meets, unlocks its first level (lowest
    /// sort_order of 0 or more) if that level isn't unlocked yet. For example, a score of 12 opens
    /// a stage that requires 10, but not one that requires 15.
    /// </summary>
    public void CheckUnlockStages(int playerScore)
    {
        foreach(Stage stage in DigIt.GameManager.instance.localDB.GetStages())
        {
            if(playerScore >= stage.required_score_to_unlock)
            {
                // find at least one unlocked level in this stage.. or unlock level with least sort_order
                Level level = _connection.Table<Level>()
                    .Where(x => x.stage_id == stage.id && x.sort_order >= 0)
                    .OrderBy(x => x.sort_order).FirstOrDefault();

                if (level != null)
                {
                    LevelStats s = GetLevelStats(level.id);

                    if (s == null || s.unlocked == 0)
                    {
                        Debug.Log("unlock first level in stage:" + stage.id);
                        UnlockLevel(level.id);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A stage counts as locked when its first level has no stats or is not unlocked. A stage with
    /// no such level counts as locked too.
    /// </summary>
    public bool IsStageLocked(int stage_id)
    {
        Level level = _connection.Table<Level>()
            .Where(x => x.stage_id == stage_id && x.sort_order >= 0)
            .OrderBy(x => x.sort_order).FirstOrDefault();

        if (level == null)
        {
            return true;
        }

        LevelStats stats = GetLevelStats(level.id);
        return stats == null || stats.unlocked == 0;
    }

    /// <summary>
    /// Time is added only while the level is unsolved. The (int) cast truncates each call, so 4.7
    /// seconds adds 4.
    /// </summary>
    public void AddTimeSpent(int level_id, float timeSpent)
    {
        LevelStats stats = GetOrCreateLevelStats(level_id);
        if (stats.solved == 0) {
            stats.time_spent += (int)timeSpent;
            string query = "UPDATE LevelStats SET time_spent=" + stats.time_spent + " WHERE level_id=" + stats.level_id;
            ExecuteNonQuery(query);
        }
    }

    /// <summary>
    /// Restarts are counted only while the level is unsolved.
    /// </summary>
    public void DidRestartLevel(int level_id)
    {
        LevelStats stats = GetOrCreateLevelStats(level_id);
        if (stats.solved == 0) {
            stats.restarts++;
            string query = "UPDATE LevelStats SET restarts=" + stats.restarts + " WHERE level_id=" + stats.level_id;
            ExecuteNonQuery(query);
        }        
    }

    /// <summary>
    /// Returns true only on the first solve. That solve sets solved and solved_times to 1, credits
    /// the player, and checks stage unlocks with the raised score. Later solves only raise
    /// solved_times. Both paths flag the row for upload.
    /// </summary>
    public bool DidSolveLevel(int level_id)
    {
        LevelStats stats = GetOrCreateLevelStats(level_id);
        bool firstSuccess = false;
        if (stats.solved == 0)
        {
            firstSuccess = true;
            stats.solved = 1;
            stats.solved_times = 1;
            string query = "UPDATE LevelStats SET solved=1, solved_times=1 WHERE level_id=" + stats.level_id;
            Debug.Log("query:" + query);
            ExecuteNonQuery(query);

            // Add a mushroom to player data
            GameManager.instance.playerData.LevelSolved();

            // Check if more stages is unlocked
            CheckUnlockStages(GameManager.instance.playerData.score);

        }
        else
        {
            stats.solved_times++;
            string query = "UPDATE LevelStats SET solved_times=" + stats.solved_times + " WHERE level_id=" + stats.level_id;
            ExecuteNonQuery(query);
        }
        UploadLevelStats(stats);
        return firstSuccess;
    }

    /// <summary>
    /// Overwrites the star count, even with a lower value, and flags the row for upload.
    /// </summary>
    public void SetLevelStars(int level_id, int stars)
    {
        LevelStats stats = GetOrCreateLevelStats(level_id);

        stats.stars = stars;
                            
        string query = "UPDATE LevelStats SET stars=" + stars + " WHERE level_id=" + stats.level_id;        
        ExecuteNonQuery(query);
        UploadLevelStats(stats);
    }


    /// <summary>
    /// Sent without a callback, so the result is not checked.
    /// </summary>
    public void SetLevelRating(int level_id, int rating)
    {
        WWWFormWithChecksum form = new WWWFormWithChecksum();
        form.AddField("user_id", user_id);
        form.AddField("level_id", level_id);
        form.AddField("rating", rating);
        RSPostServer.Post(server_url + "set_level_rating.php", form, null);
    }

    /// <summary>
    /// Does nothing when the level is already unlocked. UnlockAllLevels passes upload as false so
    /// that bulk unlocking does not flag rows for upload.
    /// </summary>
    public void UnlockLevel(int level_id, bool upload = true)
    {
        Debug.Log("Unlock level:" + level_id);
        LevelStats stats = GetOrCreateLevelStats(level_id);
        if (stats == null)
        {
            return;
        }
        if (stats.unlocked > 0)
        {
            return;
        }

        stats.unlocked = 1;
        Debug.Log("update lvl:" + stats.ToString());
        string query = "UPDATE LevelStats SET unlocked=" + stats.unlocked + " WHERE level_id=" + stats.level_id;
                        
        Debug.Log("query:" + query);
        ExecuteNonQuery(query);
        if (upload)
        {
            UploadLevelStats(stats);
        }
        
    }

    /// <summary>
    /// Resets unlocked, solved, time_spent and restarts in the database. solved_times, stars and
    /// solution_unlocked are kept, and the stats object itself is not changed.
    /// </summary>
    public void LockLevel(int level_id)
    {
        Debug.Log("lock level:" + level_id);
        LevelStats stats = GetOrCreateLevelStats(level_id);
        if (stats == null)
        {
            return;
        }
        string query = "UPDATE LevelStats SET unlocked=0, solved=0, time_spent=0, restarts=0 WHERE level_id=" + stats.level_id;
        ExecuteNonQuery(query);
        UploadLevelStats(stats);
    }

    /// <summary>
    /// Sends nothing; it only sets uploaded=0 on the row. DidUploadLevelStats sets it back to 1
    /// from a server reply.
    /// </summary>
    public void UploadLevelStats(LevelStats lvl)
    {        
        string query = "UPDATE LevelStats SET uploaded=0 WHERE level_id=" + lvl.level_id;        
        ExecuteNonQuery(query);
    }

    /// <summary>
    /// Sent without a callback.
    /// </summary>
    public void ReportLevelSkipped(int level_id)
    {
        WWWFormWithChecksum form = new WWWFormWithChecksum();
        form.AddField("user_id", user_id);    
        form.AddField("level_id", level_id);
        form.AddField("skipped", 1);
        RSPostServer.Post(server_url + "level_skipped.php", form, null);
    }

    /// <summary>
    /// Marks the stats row for the level_id in the reply as uploaded and takes last_login from the
    /// server's last_active.
    /// </summary>
    private void DidUploadLevelStats(JSONNode json, UnityWebRequest www, WWWFormWithChecksum form)
    {
        if (json["error"].AsInt == 0)
        {
            int level_id = json["level_id"].AsInt;            
            string query = "UPDATE LevelStats SET uploaded=1 WHERE level_id=" + level_id;
            ExecuteNonQuery(query);
            PlayerPrefs.SetString("last_login", json["last_active"]);
        }
    }

    /// <summary>
    /// Calls UploadLevelStats on rows flagged uploaded=0 and stops once counter passes 20, so at
    /// most 21 rows are handled per call.
    /// </summary>
    public void CheckLevelStatsToUpload()
    {
        var stats = _connection.Table<LevelStats>().Where(x => x.uploaded == 0);
        int counter = 0;
        foreach (LevelStats stat in stats)
        {
            UploadLevelStats(stat);
            counter++;
            if (counter > 20)
            {
                return;
            }
        }        
    }

    /// <summary>
    /// Counts solved levels where both the level and its stage are released. DidLogin uses this
    /// count as the player's score.
    /// </summary>
    public int GetNumberOfSolvedLevels()
    {
        var query = _connection.CreateCommand("SELECT COUNT(*) as levelSum FROM LevelStats INNER JOIN Level ON Level.id = LevelStats.level_id INNER JOIN Stage ON Stage.id=Level.stage_id WHERE Level.state = 2 AND Stage.state=2 AND solved=1").ExecuteQuery<LevelSum>();

        foreach (LevelSum counter in query)
        {
            return counter.levelSum;
        }
        
        return 0;
    }

    /// <summary>
    /// An unsolved current level is returned as is. Otherwise it looks for the first unlocked,
    /// unsolved, released level in stages up to 7 with time_spent below 5, by stage and then
    /// sort_order. If includeSkipped is set, it falls back to the unsolved one with the least
    /// time_spent. If nothing matches, it returns the current id.
    /// </summary>
    public int FindNextUnsolvedLevel(int current_level_id, bool includeSkipped)
    {
        // Check if current level is solved
        LevelStats current = GetLevelStats(current_level_id);
        if(current != null) {
            if(current.solved == 0) {
                return current_level_id;
            }
        }

        // Find first unsolved stat that is unlocked, does not take up to long and has not been skipped
        var query = _connection.CreateCommand("SELECT * FROM LevelStats INNER JOIN Level ON Level.id = LevelStats.level_id INNER JOIN Stage ON Stage.id = Level.stage_id WHERE solved=0 AND unlocked=1 AND time_spent<5 AND Level.state=2 AND Stage.state=2 AND Stage.id<=7 ORDER BY Level.stage_id ASC, Level.sort_order ASC LIMIT 1 ").ExecuteQuery<LevelStats>();

        foreach (LevelStats stat in query)
        {
            Debug.Log("FindFirstUnsolvedLevel: " + stat.level_id);
            return stat.level_id;
        }

        if (includeSkipped)
        {
            // try to find skipped levels
            query = _connection.CreateCommand("SELECT * FROM LevelStats INNER JOIN Level ON Level.id = LevelStats.level_id INNER JOIN Stage ON Stage.id = Level.stage_id WHERE solved=0 AND unlocked=1 AND time_spent>=5 AND Level.state=2 AND Stage.state=2 AND Stage.id<=7  ORDER BY time_spent ASC LIMIT 1 ").ExecuteQuery<LevelStats>();
            foreach (LevelStats stat in query)
            {
                return stat.level_id;
            }

        }

        return current_level_id;
    }

    /// <summary>
    /// Unlocks every released or preview level and its solution. UnlockLevel creates the stats row
    /// first, so UnlockSolution finds one.
    /// </summary>
    public void UnlockAllLevels()
    {
        foreach (Level lvl in _connection.Table<Level>().Where(x => x.state == 2 || x.state==1))
        {
            LevelStats stats = GetLevelStats(lvl.id);
            if (stats == null || stats.unlocked == 0 || stats.solution_unlocked == 0)
            {
                UnlockLevel(lvl.id, false);
                UnlockSolution(lvl.id);
            }
        }
    }

    /// <summary>
    /// Counts released levels in released stages, the same filter that GetNumberOfSolvedLevels
    /// uses.
    /// </summary>
    public int GetNumberOfStageLevels()
    {
        var query = _connection.CreateCommand(
            "SELECT COUNT(*) as levelSum FROM Level INNER JOIN Stage ON Stage.id=Level.stage_id WHERE Level.state=2 AND Stage.state=2").ExecuteQuery<LevelSum>();


        foreach (LevelSum counter in query)
        {
            return counter.levelSum;
        }

        return 0;
    }

    /// <summary>
    /// Sums time_spent over all stats rows, solved or not, truncated to int.
    /// </summary>
    public int GetTotalTimeSpent()
    {
        var query = _connection.CreateCommand(
            "SELECT SUM(time_spent) as spentTimeSum FROM LevelStats").ExecuteQuery<SpentTimeSum>();


        foreach (SpentTimeSum counter in query)
        {
            return (int)counter.spentTimeSum;
        }

        return 0;
    }
    /// <summary>
    /// A missing row gives "2019-01-01 00:00:00", so the first sync of an area asks for everything
    /// changed after that stamp.
    /// </summary>
    public string GetVersion(string name)
    {
        Version version = _connection.Table<Version>().Where(x => x.name == name).FirstOrDefault();
        if (version == null)
        {
            return "2019-01-01 00:00:00";
        }
        return version.last_change;
    }

    /// <summary>
    /// Same lookup, run against another connection, such as the bundled database opened in
    /// SyncLevelsWithStreamingDB.
    /// </summary>
    public string GetVersion(SQLiteConnection conn, string name)
    {
        Version version = conn.Table<Version>().Where(x => x.name == name).FirstOrDefault();
        if (version == null)
        {
            return "2019-01-01 00:00:00";
        }
        return version.last_change;
    }

    /// <summary>
    /// Inserts the stamp row on first use and updates it afterwards. Both values are bound as
    /// parameters.
    /// </summary>
    public void UpdateVersion(string name, string last_change)
    {

        Version version = _connection.Table<Version>().Where(x => x.name == name).FirstOrDefault();
        if (version == null)
        {
            _connection.InsertAll(new[]{
                new Version { name = name, last_change=last_change }
            });
        }
        else
        {                        
            version.last_change = last_change;
            string query = "UPDATE Version SET last_change=? WHERE name=?";
            Debug.Log("query:" + query);
            
            ExecuteNonQuery(query, last_change, name);
        }
    }

    /// <summary>
    /// Returns null when the key has no text in that language.
    /// </summary>
    public LocalDB.LocalizationLanguage GetLocalizationForKey(string key, string language)
    {
        return _connection.Table<LocalizationLanguage>().Where(x => x.key == key && x.language == language).FirstOrDefault();
    }

    /// <summary>
    /// Insert-or-update keyed by key and language; the three values are bound as parameters.
    /// </summary>
    public void UpdateLocalization(string key, string language, string val)
    {
        LocalDB.LocalizationLanguage text = GetLocalizationForKey(key, language);
        
        if (text == null)
        {
            _connection.InsertAll(new[]{
                new LocalizationLanguage { key = key, language = language, val = val }
            });
        }
        else
        {
            text.val = val;
            
            string query = "UPDATE LocalizationLanguage SET val=? WHERE key=? AND language=?";
            Debug.Log("query:" + query);
            
            ExecuteNonQuery(query, val, key, language);
        }
    }

    /// <summary>
    /// Posts the user, app version, device type, region and last login. DidSignIn handles the
    /// reply.
    /// </summary>
    public void SignIn()
    {    
        WWWFormWithChecksum form = new WWWFormWithChecksum();
        form.AddField("user_id", user_id);
        form.AddField("version", Application.version);
        form.AddField("device_type", device_type);
        form.AddField("app_version", BuildSettings.instance.version);
        // The cohort field is added only when a cohort is available.
        if(VoodooSauce.GetPlayerCohort() != null) {
            form.AddField("cohort", VoodooSauce.GetPlayerCohort());
        }
        form.AddField("country_code", PreciseLocale.GetRegion());
        // The fixed date is used only when no last_login has been saved yet.
        form.AddField("last_login", PlayerPrefs.GetString("last_login", "2019-03-21 10:00:00"));
        RSPostServer.Post(server_url + "signin.php", form, DidSignIn);
    }

    /// <summary>
    /// On a reply with error 0, applies the user info through DidLogin and shows any alert the
    /// server sent. The alert is kept in currentAlert for AlertOkTapped.
    /// </summary>
    private void DidSignIn(JSONNode json, UnityWebRequest www, WWWFormWithChecksum form)
    {
        if (json["error"].AsInt == 0)
        {
            DidLogin(json["userinfo"]);

            if (json["alert"] != null)
            {
                currentAlert = json["alert"];
                ShowAlert(currentAlert);
            }            

            if(Application.isEditor)
            {
                AnalyticsManager.instance.didShowRewardedVideo("skip");
            }
        }
    }   

    /// <summary>
    /// Order matters here. The user id, role flags and purchases are set first, then server stats
    /// overwrite the local LevelStats rows, and only then is the score taken from the solved count.
    /// </summary>
    public void DidLogin(JSONNode userdata)
    {
        user_id = userdata["user_id"]; // Set from server..
        Debug.Log("DidLogin user_id:" + user_id);
        
        PlayerPrefs.SetString("user_id", user_id);

        int admin_level = userdata["admin_level"].AsInt;

        // admin_level is a bit mask. For example, 6 sets isAdmin (6 & 2 == 2) and isAnalyst (6 & 4
        // == 4) but not isBetaTester (6 & 1 == 0), unless this is a debug build.
        isAdmin = (admin_level & 2) == 2;
        isAnalyst = (admin_level & 4) == 4;
        isBetaTester = (admin_level & 1) == 1;

        if (Debug.isDebugBuild)
        {
            // When working with level creator we need to show all unreleased levels
            isBetaTester = true;
        }

        PlayerPrefs.SetString("last_login", userdata["last_active"]);
        
        int no_ads = userdata["no_ads"].AsInt;
        Debug.Log("Did login with user_id:" + user_id + " no_ads:" + no_ads);
        // A no_ads purchase recorded on the server is applied locally only when the player doesn't
        // have it yet.
        if (!GameManager.instance.playerData.no_ads && no_ads == 1)
        {
            GameManager.instance.playerData.DidPurchaseNoAds(false);
        } 
        
        int time_diff = userdata["time_diff"].AsInt; // time_diff != 0 if sol is to be given/taken
        if (time_diff > 0)
        {
            int sol = userdata["sol"].AsInt;
        }
                
        // FPS display is turned on for user "1" as a beta tester. It is turned off otherwise,
        // except in debug builds, where the saved setting is left alone.
        if (isBetaTester && user_id =="1")
        {
            PlayerPrefs.SetInt("ShowFPS", 1);
        }
        else if(!Debug.isDebugBuild)
        {
            PlayerPrefs.SetInt("ShowFPS", 0);
        }
        
        // Solutions granted by the server are added to the player's count.
        int redeemed_solutions = userdata["redeem_solutions"].AsInt;
        if (redeemed_solutions > 0)
        {
            GameManager.instance.playerData.AddSolutions(redeemed_solutions);
        }

        if (userdata["levelstats"] != null)
        {
                        
            float startTime = Time.time;
            for (int i = 0; i < userdata["levelstats"].Count; i++)
            {
                JSONNode level_json = userdata["levelstats"][i];
                int level_id = level_json["level_id"];
                int unlocked = level_json["unlocked"];
                int solved = level_json["solved"];
                int solution_unlocked = level_json["solution_unlocked"];
                int time_spent = level_json["time_spent"];
                int restarts = level_json["restarts"];
                int solved_times = level_json["solved_times"];
                int p1 = level_json["p1"];
                int p2 = level_json["p2"];
                int stars = level_json["stars"];
                                
                // Makes sure a row exists so that the UPDATE below has something to change.
                GetOrCreateLevelStats(level_id);                                

                // Overwrites every stats field with the server's values. They are ints from the
                // reply, written directly into the SQL text.
                string query = "UPDATE LevelStats SET unlocked=" + unlocked + ", solved=" + solved + ", solution_unlocked=" + solution_unlocked + ", time_spent=" + time_spent + ", restarts=" + restarts + ", solved_times=" + solved_times + ", p1=" + p1 + ", p2=" + p2 + ", stars=" + stars + " WHERE level_id=" + level_id;
                ExecuteNonQuery(query);
            }
            Debug.Log("Updated levelstats for " + userdata["levelstats"].Count + " levels\nAnd this took " + (int)(Time.time - startTime) + " secs.");

        }

        int solved_levels = GetNumberOfSolvedLevels();
        GameManager.instance.playerData.SetScore(solved_levels);

        CheckLevelStatsToUpload();
    }

    private void ProcessAuthentication(bool success)
    {
    }
    /// <summary>
    /// Handles its reply the same way as DidSignIn, passing userinfo to DidLogin when error is 0.
    /// </summary>
    private void LoginWithGameCenterSucceeded(JSONNode json, UnityWebRequest www, WWWFormWithChecksum form)
    {
        if (json["error"].AsInt == 0)
        {
            DidLogin(json["userinfo"]);
        }
    }
    
    /// <summary>
    /// OK goes to AlertOkTapped. Cancel has no callback.
    /// </summary>
    private void ShowAlert(JSONNode alert)
    {
        // shows alert

        AlertView.instance.Setup(alert["title"], alert["body"], alert["ok_button_text"], alert["cancel_text"], AlertOkTapped, null);

    }

    /// <summary>
    /// Only alerts with an ok_url do anything. If the alert's required value is 1, the app quits
    /// after opening the link.
    /// </summary>
    public void AlertOkTapped()
    {
        if(currentAlert["ok_url"] != null)
        {
            Application.OpenURL(currentAlert["ok_url"]);

            if(currentAlert["required"] == 1)
            {
                Application.Quit();
            }
        }
    }

    /// <summary>
    /// Sets solution_unlocked=1 in the database whatever its current value. GetLevelStats returns
    /// null for a level without stats, so a stats row must exist first.
    /// </summary>
    public void UnlockSolution(int level_id)
    {
        LevelStats stats = GetLevelStats(level_id);
        if (stats.solution_unlocked == 0)
        {
            stats.solution_unlocked = 1;
        }
        string query = "UPDATE LevelStats SET solution_unlocked=1 WHERE level_id=" + level_id;
        ExecuteNonQuery(query);
    }

    /// <summary>
    /// Reports solution use to the server without a callback.
    /// </summary>
    public void consumeSolution(int amount, int solutions)
    {
        WWWFormWithChecksum form = new WWWFormWithChecksum();
        form.AddField("user_id", user_id);
        form.AddField("amount", amount);
        form.AddField("solutions", solutions);
        RSPostServer.Post(server_url + "consume_solutions.php", form, null);
    }

    /// <summary>
    /// Sends the push token with the device type, without a callback.
    /// </summary>
    public void UpdateDeviceToken(string deviceToken)
    {
        WWWFormWithChecksum form = new WWWFormWithChecksum();
        form.AddField("user_id", user_id);
        form.AddField("device_type", device_type);
        form.AddField("device_token", deviceToken);
        RSPostServer.Post(server_url + "set_device_token.php", form, null);
    }
    
    /// <summary>
    /// Compares the running version with the app_store_version config value. For example, running
    /// "1.0.0" against "1.0.1" returns true.
    /// </summary>
    public bool IsUpdateAvailableOnIOS()
    {        
        string app_store_version = GetAppConfigString("app_store_version");
        if(app_store_version == "") {
            // Used when app_config has no app_store_version row.
            app_store_version = "1.0.1"; // default to latest version
        }
        System.Version version_app_store = new System.Version(app_store_version);
        
        if(new System.Version(Application.version).CompareTo(version_app_store) < 0)
        {
            Console.WriteLine("A new version is available in App Store:" + app_store_version);
            return true;
        }
        return false;
    }

}
