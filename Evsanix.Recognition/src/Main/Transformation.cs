/*
 * Runs a native transformation over a list of typed inputs and returns one typed result. An
 * instance owns a single SpTransformation handle, which a private constructor creates and FromJson
 * configures from JSON. Transform converts each TransformationData into a native
 * SpTransformationData, calls the native transform, and converts the native result back into
 * managed strings and bytes. Every native object created during Transform is released in finally
 * blocks, and the handle itself is released at most once by Dispose or the finalizer.
 */
using System;
using System.Collections.Generic;

using Evsanix.Recognition.Interop;
using Evsanix.Recognition.Private;

namespace Evsanix.Recognition.Main
{
	public class Transformation : IDisposable
{
    public static Transformation FromJson(string json)
    {
        var instance = new Transformation();
        instance.InitFromJson(json);
        return instance;
    }

    /// <summary>
    /// Throws ArgumentNullException for a null list and ArgumentException when the native call
    /// returns false. An empty list is passed to native code as an empty array.
    /// </summary>
    public TransformationData Transform(List<TransformationData> inputs)
    {
        if (inputs == null)
        {
            throw new ArgumentNullException(nameof(inputs));
        }

        SpTransformationData[] native = null;
        SpTransformationData result = SpTransformationData.Empty;
        try
        {
            native = new SpTransformationData[inputs.Count];
            for (int k = 0; k < native.Length; k++)
            {
                native[k] = SpTransformationData.Create(inputs[k].Type, inputs[k].Data, inputs[k].RawData);
            }
            if (!SpTransformation.Transform(transformation, native, ref result))
            {
                throw new ArgumentException("Transformation failed due to unknown reason.");
            }

            // The conversion must happen here, because the finally block releases result
            // immediately after this returns.
            return SpDataToTransformationData(result);
        }
        finally
        {
            foreach (var t in native) SpTransformationData.Release(t);
            SpTransformationData.Release(result);
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    ~Transformation()
    {
        Dispose(false);
    }

    private Transformation()
    {
        transformation = SpTransformation.Create();
    }

    private Transformation(RecognitionContext context)
    {
        var nativeStatus = ScContextStatusFlag.SC_RECOGNITION_CONTEXT_STATUS_UNKNOWN;
        transformation = SpTransformation.Create(context.context, ref nativeStatus);
        if (nativeStatus != ScContextStatusFlag.SC_RECOGNITION_CONTEXT_STATUS_SUCCESS)
        {
            // The status is wrapped in an ScProcessFrameResult only so that its getMessage text
            // can be reused for the exception.
            var result = new ScProcessFrameResult { status = nativeStatus };
            throw new ArgumentException(result.getMessage());
        }
    }

    private void InitFromJson(string json)
    {
        SpTransformation.FromJson(transformation, json);
    }

    private TransformationData SpDataToTransformationData(SpTransformationData result)
    {
        SpData spType = SpData.Empty;
        SpData spStringValue = SpData.Empty;
        SpData spRawValue = SpData.Empty;
        try
        {
            spType = SpTransformationData.GetType(result);
            spStringValue = SpTransformationData.GetStringValue(result);
            spRawValue = SpTransformationData.GetByteValue(result);

            var type = spType.GetString();
            var data = spStringValue.GetString();

            var rawData = spRawValue.GetData();

            return new TransformationData(type, data, rawData);
        }
        finally
        {
            SpData.Release(spType);
            SpData.Release(spStringValue);
            SpData.Release(spRawValue);
        }
    }

    private void Dispose(bool disposing)
    {
        if (disposed)
        {
            return;
        }

        // Runs on both the Dispose and finalizer paths, so the native handle is released either
        // way; the disposed flag stops a second release.
        SpTransformation.Release(transformation);
        disposed = true;
    }

    private bool disposed;
    private SpTransformation transformation;
}

public class TransformationData
{
    public string Type { get; internal set; }

    public string Data { get; internal set; }

    public byte[] RawData { get; internal set; }

    public TransformationData(string type, string data, byte[] rawData)
    {
        Type = type;
        Data = data;
        RawData = rawData;
    }
}
}
