/*
 * Runs SQL against the database named by one connection string, opening a fresh OleDb connection
 * for each operation and disposing it when the operation ends. IsWorktimeTriggersPresent goes
 * through executeQuery and tryExecuteQuery, which read every row into object arrays.
 * TryExecuteScriptAsync first splits scripts into batches at GO lines, then runs each batch on one
 * shared connection inside its own transaction scope and reports the outcome as a
 * TaskExecutionResult instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Diagnostics;
using System.Transactions;
using System.Threading;
using System.Threading.Tasks;

namespace QuadeDor
{
  /// <summary>
  /// Обертка для компактной работы с базой:
  /// - соединение открывается и закрывается в пределах операции;
  /// </summary>
  class DatabaseConnector
  {
    /// <summary>
    /// Used unchanged by every operation; the class keeps no connection open between calls.
    /// </summary>
    private readonly string _connectionString;

    /// <summary>
    /// Запрос на проверку наличия триггеров WT
    /// </summary>
    private const string CHECK_TRIGGERS_QUERY =
      "SELECT [name] FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[wt_pass_insert]') AND type in (N'P', N'PC')";

    /// <summary> Конструктор.</summary>
    /// <param name="connectionString">Строка подключения.</param>
    internal DatabaseConnector(string connectionString)
    {
      _connectionString = connectionString;
    }

    /// <summary>
    /// Splits each script at lines that are exactly "GO", with case and spacing matching, and
    /// returns the batches of all scripts in order; lines A, GO, B give the batches "A" and "B",
    /// each ending in a newline from AppendLine. Only "\r\n" separates lines, blank lines are
    /// dropped, and a GO with nothing before it adds no empty batch.
    /// </summary>
    private static List<string> tokenizeScripts(params string[] scripts)
    {
      List<string> scriptsTokens = new List<string>();
      foreach (string script in scripts)
      {
        var scriptBuilder = new System.Text.StringBuilder();
        var scriptLines = script.Split(new string[] { "\r\n" },
          StringSplitOptions.RemoveEmptyEntries);
        foreach (string scriptLine in scriptLines)
        {
          if (scriptLine == "GO")
          {
            if (scriptBuilder.Length > 0)
              scriptsTokens.Add(scriptBuilder.ToString());
            scriptBuilder.Clear();
          }
          else
          {
            scriptBuilder.AppendLine(scriptLine);
          }
        }
        if (scriptBuilder.Length > 0)
          scriptsTokens.Add(scriptBuilder.ToString());
      }

      return scriptsTokens;
    }

    /// <summary>
    /// Попытка выполнить запрос, возвращающий результат
    /// </summary>
    /// <param name="query">Строка запроса.</param>
    /// <param name="result">Результат запроса.</param>
    /// <returns>True - в случае успеха.</returns>
    private bool tryExecuteQuery(string query, out List<object[]> result)
    {
      using (OleDbConnection oleDbConnection = new OleDbConnection(_connectionString))
      {
        List<OleDbInfoMessageEventArgs> infoMessages = new List<OleDbInfoMessageEventArgs>();
        oleDbConnection.InfoMessage += (s, e) => infoMessages.Add(e);
        // Set before the try, so the out value is a list even on failure, and rows read before an
        // error stay in it.
        result = new List<object[]>();
        try
        {
          oleDbConnection.Open();
          OleDbCommand oleDbCommand = new OleDbCommand(query, oleDbConnection);
          using (OleDbDataReader dataReader = oleDbCommand.ExecuteReader())
          {
            while (dataReader.Read())
            {
              object[] row = new object[dataReader.FieldCount];
              dataReader.GetValues(row);
              result.Add(row);
            }
          }

          return true;
        }
        catch (OleDbException oledbEx)
        {
          // Only OleDb and invalid-operation errors are caught and traced, turning into a false
          // return; other exceptions propagate to the caller.
          Trace.WriteLine("am db: db operation execute failed: " + oledbEx.ToString());
        }
        catch (InvalidOperationException invEx)
        {
          Trace.WriteLine("am db: db operation ioper failed: " + invEx.ToString());
        }

        return false;
      }
    }

    /// <summary>
    /// Выполнение SQL-запроса, возвращающегго результат
    /// </summary>
    /// <param name="query">Строка запроса.</param>
    /// <returns>Результат запроса.</returns>
    private List<object[]> executeQuery(string query)
    {
      List<object[]> result;
      // The success flag is discarded, so a failed query looks the same as one that returned no
      // rows.
      this.tryExecuteQuery(query, out result);
      return result;
    }

    #region public methods

    /// <summary>
    /// Проверка наличия триггеров WT
    /// </summary>
    /// <returns>True - в случае наличия (в результате запроса есть строка).</returns>
    internal bool IsWorktimeTriggersPresent()
    {
      // The query looks in sys.objects for wt_pass_insert with type P or PC, the SQL and CLR
      // stored procedure types; exactly one row means present, and a failed query reads as absent.
      return this.executeQuery(CHECK_TRIGGERS_QUERY).Count == 1;
    }

    /// <summary>
    /// Попытка выполнить SQL-скрипт
    /// </summary>
    /// <param name="token">Токен синхронизации.</param>
    /// <param name="scripts">Строки запросов.</param>
    /// <returns>Результат выполнения задачи: True - успешное выполнение, False - неудачное
    /// выполнение, null - выполнение прервано.</returns>
    internal async Task<TaskExecutionResult> TryExecuteScriptAsync(CancellationToken token, params string[] scripts)
    {
      List<string> scriptsTokens = tokenizeScripts(scripts);

      // Awaiting a short delay with ConfigureAwait(false) lets the rest of the method, including
      // the blocking Open, continue on a thread-pool thread rather than the caller's context.
      await Task.Delay(1).ConfigureAwait(false);
      using (OleDbConnection oleDbConnection = new OleDbConnection(_connectionString))
      {
        try
        {
          oleDbConnection.Open();
          foreach (string scriptsToken in scriptsTokens)
          {
            // Clamps the setting to 600–7200 seconds, so 300 becomes 600 and 9000 becomes 7200;
            // the same value serves as transaction timeout and command timeout.
            short recalcTimeoutInSec = Math.Min(Math.Max(
              QuadeDor.account_manager_run.Properties.Settings.Default.RecalcTimeoutInSec, (short)600), (short)7200);

            var trScopeOptions = new TransactionOptions();
            trScopeOptions.Timeout = TimeSpan.FromSeconds(recalcTimeoutInSec);

            // Each batch gets its own scope, so a failure rolls back only the current batch while
            // earlier batches stay committed; async flow keeps Transaction.Current across the
            // await.
            using (var trScope = new TransactionScope(TransactionScopeOption.Required, trScopeOptions,
              TransactionScopeAsyncFlowOption.Enabled))
            using (OleDbCommand oleDbCommand = new OleDbCommand(scriptsToken, oleDbConnection))
            {
              // The connection was opened before the scope existed, so it must be enlisted
              // explicitly for the command to run inside this transaction.
              oleDbConnection.EnlistTransaction(Transaction.Current);
              oleDbCommand.CommandTimeout = recalcTimeoutInSec;
              await oleDbCommand.ExecuteNonQueryAsync(token);
              // Checked after the batch finishes, so a cancellation arriving then skips Complete
              // and the batch rolls back when the scope is disposed.
              token.ThrowIfCancellationRequested();
              trScope.Complete();
            }
          }

          return new TaskExecutionResult(true, null);
        }
        catch (OleDbException ex)
        {
          Trace.WriteLine("am wt: " + ex.Message);
          return new TaskExecutionResult(false, ex.Message);
        }
        catch (TransactionAbortedException ex)
        {
          Trace.WriteLine("am wt: " + ex.Message);
          if (ex.InnerException != null)
          {
            return new TaskExecutionResult(false, string.Format(
              "{0}: {1}", ex.Message, ex.InnerException.Message));
          }
          return new TaskExecutionResult(false, ex.Message);
        }
        catch (System.TimeoutException ex)
        {
          Trace.WriteLine("am wt: " + ex.Message);
          if (ex.InnerException != null)
          {
            return new TaskExecutionResult(false, string.Format(
              "{0}: {1}", ex.Message, ex.InnerException.Message));
          }
          return new TaskExecutionResult(false, ex.Message);
        }
        catch (OperationCanceledException oceOx)
        {
          Trace.WriteLine("am wt: OperationCanceledException: " + oceOx.Message);
          // Cancellation yields a null success flag, the third state that callers tell apart from
          // failure.
          return new TaskExecutionResult(null, QuadeDor.account_manager_run.Properties.Resources.WTUtitExecResultTerminated);
        }
        catch (Exception ex)
        {
          // Must stay the last handler so the specific ones above take precedence; like them, it
          // appends the inner exception message when one exists.
          Trace.WriteLine("am wt: " + ex.Message);
          if (ex.InnerException != null)
          {
            return new TaskExecutionResult(false, string.Format(
              "{0}: {1}", ex.Message, ex.InnerException.Message));
          }
          return new TaskExecutionResult(false, ex.Message);
        }
      }
    }

    #endregion
  }
}
