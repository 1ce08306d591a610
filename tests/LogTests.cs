using System;
using System.IO;
using CaldaNix;
using Talvovik;
using Xunit;

/// <summary>
/// Logging and results.
/// </summary>
public class LogTests
{
    [Fact]
    public void LinesAtAndAboveTheLevelAreWrittenWithTheirPrefix()
    {
        var output = new StringWriter();
        TextWriter stdout = Console.Out, stderr = Console.Error;
        Console.SetOut(output);
        Console.SetError(output);
        try
        {
            OrangeLog.ComponentName = "Game";
            OrangeLog.LogLevel = LogLevelType.WARN;
            OrangeLog.Debug("debug line", this, "Run");
            OrangeLog.Info("info line");
            OrangeLog.Warn("warn line", this, "Run");
            OrangeLog.Error("error line", null, "Run");
            OrangeLog.LogLevel = LogLevelType.NONE;
            OrangeLog.Warn("silent warn line");
            OrangeLog.Error("still an error");
        }
        finally
        {
            Console.SetOut(stdout);
            Console.SetError(stderr);
            OrangeLog.LogLevel = LogLevelType.DEBUG;
            OrangeLog.ComponentName = null;
        }
        Assert.Equal(new[] { "[Game][LogTests::Run] warn line", "[Game][::Run] error line", "[Game]still an error" },
            output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
    }

    [Fact]
    public void ResultFillsItsMessageFromTheCode()
    {
        var timeout = new OrangeResult(ErrorCode.TIMEOUT);
        Assert.Equal("Failed to get response by request timeout.", timeout.Message);
        Assert.False(timeout.IsSuccess());
        Assert.Equal("", new OrangeResult(999).Message);
        Assert.Equal("", new OrangeResult(OrangeErrorCode.NETWORK_ERROR).Message);

        var refused = new OrangeResult(OrangeResult.InternalErrorCode.SERVER_RESPONSE_FAILURE, null, ErrorCode.DETAIL_USER_PUNISHED);
        Assert.Equal("Server error occurred", refused.Message);
        Assert.Equal(ErrorCode.DETAIL_USER_PUNISHED, refused.DetailCode);
        var success = new OrangeResult(ErrorCode.SUCCESS, "own text", 42);
        Assert.Equal("own text", success.Message);
        Assert.True(success.IsSuccess());
    }
}
