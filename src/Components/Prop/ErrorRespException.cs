/*
 * Turns a failed HTTP response into an exception that holds the status code, the body as UTF-8
 * text and that body parsed as ErrorResp. The extension lets an observable chain rethrow response
 * validation failures in that form.
 */
using System;
using System.Text;
using Nornerio.Bamboo.Network;
using Components.Parsers.Json;
using Nornerio.Bamboo.Prop.Data;
using UniRx;

namespace Components.Prop {

public class ErrorRespException : Exception
{
    public readonly int statusCode;
    public readonly string rawResp;
    public readonly ErrorResp resp;

    public ErrorRespException(IHttpResponse response) {
        this.statusCode = response.GetStatusCode();
        this.rawResp = Encoding.UTF8.GetString(response.GetContent());
		this.resp = JsonSmartParser.Parse<ErrorResp>(this.rawResp);
    }

    public bool HasServerError { get { return this.statusCode >= 500; } }

    public override string Message
    {
        get
        {
			if (this.HasServerError) {
				return string.Format("服务器{0}异常", statusCode);
			}
			// Below 500 the message is the first available of errorTip, errorMsg and a generic
			// text with the code, so a null resp still yields a message.
			return this.resp?.errorTip ?? this.resp?.errorMsg ?? string.Format("{0}错误", statusCode);
        }
    }
}

public static class ExtErrorRespException
{
    public static IObservable<T> ParseNot200ExceptionAsErrorRespException<T>(this IObservable<T> source) {
		// Only ResponseValidationFailedException is caught here, so other errors pass through
		// unchanged.
		return source.Catch((ResponseValidationFailedException exp) => {
			throw new ErrorRespException(exp.Response);
        });
    }
}
}
