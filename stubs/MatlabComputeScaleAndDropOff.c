/*
 * Stand-in for the MATLAB Compiler output MatlabComputeScaleAndDropOff (the compiled MATLAB function
 * CalcScaleAndDropOff), which cannot be had here. Built by the library's build with gcc into
 * MatlabComputeScaleAndDropOff.dll, the name NativeMethods loads; its arrays are those of the mx
 * stand-in (libmx.dll), so the arrays CMatlabWrapper makes are read as they are.
 *
 * Fits measured = S (1 - D (x - 1)) theoretical by linear least squares, the unknowns being S and -S D,
 * over the scale peaks (x = 1-based dispensation index of the peak) and the peak sums (x = peak-sum
 * index), leaving out rows whose measured value is below the real peak level.
 */
#include <math.h>
#include <stdlib.h>
#include <float.h>
#include "matrix.h"

static int s_initialized = 0;

void MatlabComputeScaleAndDropOffInitialize(void)
{
    s_initialized = 1;
}

void MatlabComputeScaleAndDropOffTerminate(void)
{
    s_initialized = 0;
}

/* Adds the row measured = a t + b (x - 1) t, unless measured is below the real peak level. */
static void AddRow(double theoretical, double measured, double x, double realPeakLevel,
                   double *t, double *u, double *y, int *nrOfRows)
{
    if (measured < realPeakLevel)
        return;
    t[*nrOfRows] = theoretical;
    u[*nrOfRows] = (x - 1) * theoretical;
    y[*nrOfRows] = measured;
    (*nrOfRows)++;
}

/*
 * Argument names as the caller's NativeMethods declares them; the caller (ComputeScaleAndDropOffAnalysis)
 * passes the theoretical scale peak heights as inTemplatePeakHeights, the measured scale peak heights as
 * inScalePeaks, the 0/1 scale peak flags per dispensation as inUsedAsScalePeaks and the number of scale
 * peaks as inNrOfScalePeaks. Returns the status: 0, or 1 when not initialized, when fewer than two rows
 * remain or when the fit is singular (the outputs are then left unset).
 */
mxArray *mlfCalcScaleAndDropOff(mxArray **outTemplateScaleFactor, mxArray **outQualityOfRegression,
                                mxArray **outConditionNumber, mxArray **outDropOff,
                                mxArray **outMarginalDropOffDecrease, mxArray **outEstimatedNormAmp,
                                mxArray *inTemplatePeakHeights, mxArray *inTheoreticalPeakSums,
                                mxArray *inHistogramPeakSums, mxArray *inPeakSumIndices, mxArray *inScalePeaks,
                                mxArray *inUsedAsScalePeaks, mxArray *inNrOfPeakSums, mxArray *inNrOfTemplates,
                                mxArray *inNrOfScalePeaks, mxArray *inNrOfDisps, mxArray *inRealPeakLevel)
{
    int nrOfPeakSums, nrOfScalePeaks, nrOfDisps, nrOfRows = 0, i, k;
    double realPeakLevel, *t, *u, *y, *used, *dropOff;
    double r11 = 0, r12 = 0, r22 = 0, qy1 = 0, qy2 = 0, a, b, frobenius2, sigmaMax2;
    double residual = 0, residualNoDropOff = 0, sumSquares = 0, scaleNoDropOff, e, dropOffRate;

    if (!s_initialized)
        return mxCreateDoubleScalar(1);

    nrOfPeakSums = (int)mxGetScalar(inNrOfPeakSums);
    nrOfScalePeaks = (int)mxGetScalar(inNrOfScalePeaks);
    nrOfDisps = (int)mxGetScalar(inNrOfDisps);
    realPeakLevel = mxGetScalar(inRealPeakLevel);

    t = malloc((nrOfScalePeaks + nrOfPeakSums + 1) * 3 * sizeof(double));
    u = t + nrOfScalePeaks + nrOfPeakSums + 1;
    y = u + nrOfScalePeaks + nrOfPeakSums + 1;

    /* Scale peaks: the k-th one sits at the dispensation of the k-th 1 in inUsedAsScalePeaks */
    used = mxGetPr(inUsedAsScalePeaks);
    for (i = 0, k = 0; i < nrOfDisps && k < nrOfScalePeaks; i++)
    {
        if (used[i] == 1)
        {
            AddRow(mxGetPr(inTemplatePeakHeights)[k], mxGetPr(inScalePeaks)[k], i + 1, realPeakLevel, t, u, y, &nrOfRows);
            k++;
        }
    }
    for (k = 0; k < nrOfPeakSums; k++)
        AddRow(mxGetPr(inTheoreticalPeakSums)[k], mxGetPr(inHistogramPeakSums)[k], mxGetPr(inPeakSumIndices)[k],
               realPeakLevel, t, u, y, &nrOfRows);

    /* QR of the design matrix [t u] by Gram-Schmidt, giving the least squares a and b and the singular values */
    for (i = 0; i < nrOfRows; i++)
        r11 += t[i] * t[i];
    r11 = sqrt(r11);
    if (nrOfRows < 2 || r11 == 0)
    {
        free(t);
        return mxCreateDoubleScalar(1);
    }
    for (i = 0; i < nrOfRows; i++)
    {
        r12 += t[i] / r11 * u[i];
        qy1 += t[i] / r11 * y[i];
    }
    for (i = 0; i < nrOfRows; i++)
        r22 += (u[i] - r12 * t[i] / r11) * (u[i] - r12 * t[i] / r11);
    r22 = sqrt(r22);
    frobenius2 = r11 * r11 + r12 * r12 + r22 * r22;
    sigmaMax2 = (frobenius2 + sqrt(fmax(frobenius2 * frobenius2 - 4 * r11 * r11 * r22 * r22, 0))) / 2;
    if (r11 * r22 <= (nrOfRows > 2 ? nrOfRows : 2) * DBL_EPSILON * sigmaMax2)
    {
        free(t);
        return mxCreateDoubleScalar(1);
    }
    for (i = 0; i < nrOfRows; i++)
        qy2 += (u[i] - r12 * t[i] / r11) / r22 * y[i];
    b = qy2 / r22;
    a = (qy1 - r12 * b) / r11;

    /* Residuals with the fitted drop-off and without drop-off (measured = S0 t, least squares S0 = t.y / t.t) */
    scaleNoDropOff = qy1 / r11;
    for (i = 0; i < nrOfRows; i++)
    {
        e = y[i] - a * t[i] - b * u[i];
        residual += e * e;
        e = y[i] - scaleNoDropOff * t[i];
        residualNoDropOff += e * e;
        sumSquares += y[i] * y[i];
    }
    free(t);

    *outTemplateScaleFactor = mxCreateDoubleScalar(a);
    *outQualityOfRegression = mxCreateDoubleScalar(residual / sumSquares);
    *outConditionNumber = mxCreateDoubleScalar(sigmaMax2 / (r11 * r22));
    *outDropOff = mxCreateDoubleMatrix(1, nrOfDisps, mxREAL);
    dropOff = mxGetPr(*outDropOff);
    dropOffRate = -b / a;
    for (i = 0; i < nrOfDisps; i++)
        dropOff[i] = 1 - dropOffRate * i;
    *outMarginalDropOffDecrease = mxCreateDoubleScalar(residualNoDropOff > 0 ? (residualNoDropOff - residual) / residualNoDropOff : 0);
    *outEstimatedNormAmp = mxCreateDoubleScalar(a);

    return mxCreateDoubleScalar(0);
}
